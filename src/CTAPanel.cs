/*
 * Runs the panel shown after a movie: before it appears, it loads the current movie's menu card
 * onto the card mesh and insets its UVs, and its button callbacks switch scenes to replay, advance
 * or share. Awake caches all child Gazeables for the Buttons property.
 */
using UnityEngine;

public class CTAPanel : MonoBehaviour
{
    private const float menuCardTargetWidth = 444f;
    private const float menuCardTargetHeight = 657f;
    private const float importScale = 100f; 


    public UILabel theaterLbl;
    public GameObject movieCard;
    public ContentManager contentManager;
    public Sprite defaultTexture;

    protected Gazeable[] btns;
    public Gazeable[] Buttons
    {
        get
        {
            return btns;
        }
    }


    #region Unity Methods
    void Awake()
    {
        // Passing true also collects Gazeables on inactive children.
        btns = gameObject.GetComponentsInChildren<Gazeable>(true);
    }

	void Start()
	{
        
	}
    #endregion
	

    #region Button Callbacks
	public void OnAboutToShow()
	{
        Debug.Log("OnAboutToShow");
        MovieInfo currMovie = MovieManager.CurrentMovie();
        if (currMovie.menuCardPath != null)
		{
            // The texture work happens only inside this callback, once ContentManager hands back
            // the loaded texture.
            contentManager.LoadLocalTextureAsset(currMovie.menuCardPath, null, (Texture2D texture) => {
                //change movieCard's material's main texture to the texture
                Renderer rend = movieCard.GetComponent<Renderer>();
                rend.material.mainTexture = texture;

                //changing size of visible area of movieCard's material's main texture:
                Mesh mesh = movieCard.GetComponent<MeshFilter>().mesh;

                // With this inset the corners sample from 0.00468 to 0.99532 rather than the full
                // 0 to 1 range, cropping a thin border.
                float scaleUVValue = 0.004680187f;   //the UV inset
                float scaledU = 0f + scaleUVValue;
                float scaledV = 1f - scaleUVValue;
                Vector2[] UVArray = mesh.uv;

                //change the visible area of movieCard's material's main texture
                UVArray[0] = new Vector2(scaledU, scaledU);
                UVArray[1] = new Vector2(scaledV, scaledV);
                UVArray[2] = new Vector2(scaledV, scaledU);
                UVArray[3] = new Vector2(scaledU, scaledV);
                mesh.uv = UVArray;

            });
        }
        else
		{
            Debug.Log("MOVIE CARD PATH NULL");
		}
	}

	public void PlayNext()
    {
        MovieManager.AdvanceNextMovieDownload();
        AutoFade.LoadLandscapeLevel("VRMoviePlayScreen");
    }
    public void PlayAgain()
    {
        AutoFade.LoadLandscapeLevel("VRMoviePlayScreen");
    }

    public void Share()
    {
        // VR mode goes through the VRRemoveCardboard scene first; otherwise it goes straight to
        // the call-to-action screen.
        if (Cardboard.SDK.VRModeEnabled)
        {
            AutoFade.LoadLandscapeLevel("VRRemoveCardboard");
        }
        else
        {
            AutoFade.LoadLandscapeLevel("CallToActionScreen");
        }
    }
    #endregion
}
