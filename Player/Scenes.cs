// The host's part: registers a builder for every scene the game loads, and the resources it asks for by name.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterResource("__MovieTextureHelper", () =>
		{
			MovieTextureHelper helper = Build.Add<MovieTextureHelper>("__MovieTextureHelper");
			helper.movieTexture = new Texture2D(16, 16);
			return helper.gameObject;
		});
		RegisterPortrait();
		RegisterVR();
	}
}
