/*
 * Lazily creates one helper from the "__MovieTextureHelper" resource prefab that persists across
 * scene loads. It exposes the native texture id of its movieTexture. EnsureLoaded must run before
 * NativeTextureID is read, because sInst is null until then.
 */
using UnityEngine;

public class MovieTextureHelper : MonoBehaviour
{
    protected static MovieTextureHelper sInst = null;

    public UnityEngine.Texture movieTexture;
    protected int nativeTextureID;
    public static int NativeTextureID
    {
        get { return sInst.nativeTextureID; }
    }

    public static MovieTextureHelper Instance
    {
		get { return sInst; }
	}
	
	void Awake()
    {
        Object.DontDestroyOnLoad(gameObject);
        // Awake runs inside Instantiate, before EnsureLoaded stores sInst.
        nativeTextureID = movieTexture.GetNativeTextureID();
	}
	
	void OnDestroy()
    {
		sInst = null;
	}

	public static void EnsureLoaded()
    {
		if (sInst == null)
        {
			GameObject go = (GameObject) Object.Instantiate(Resources.Load("__MovieTextureHelper"));
			sInst = go.GetComponent<MovieTextureHelper>();
		}
	}
}
