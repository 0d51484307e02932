/*
 * Keeps the movie catalog and a current-movie cursor in static fields, so every scene reads the
 * same list through CurrentMovie. UpdateAssets chains two coroutines. DownloadMovieInfo queries
 * Parse for "MovieInfo" objects and keeps the download and coming-soon entries. It also picks a
 * server movie path for the device and records files already stored locally.
 * DownloadMovieInfoAssets then fetches each entry's menu and hero images through ContentManager's
 * cache. The navigation helpers wrap or clamp the cursor. AdvanceNextMovieDownload reads
 * movies.Length directly, so it expects the catalog to have been loaded first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;

///////////////////////////////////////////////////////
// Manages a collection of movie meta data info
///////////////////////////////////////////////////////
public class MovieManager : MonoBehaviour 
{
	public ContentManager contentManager;
	
    /// <summary>
    /// The cursor can drift out of range, for example after the array is replaced. CurrentMovie
    /// then falls back to entry 0.
    /// </summary>
    protected static int currentMovieIndex;
	/// <summary>
	/// This stays null until DownloadMovieInfo succeeds, and each successful run replaces the whole
	/// array.
	/// </summary>
	protected static MovieInfo[] movies;

    public static int MovieCount()
    {	
		if(movies != null)
		{
        	return movies.Length;
    	}

		return 0;
	}

    /// <summary>
    /// Never returns null: an out-of-range index yields movie 0 and no list or an empty one yields
    /// a new empty MovieInfo.
    /// </summary>
    public static MovieInfo CurrentMovie()
    {
        if (movies != null && movies.Length > 0)
        {
			if(currentMovieIndex >= 0 && currentMovieIndex < movies.Length)
			{
	           return movies[currentMovieIndex];
			}
			else
			{
		      	return movies[0];
			}
        }

        // The fresh instance is not stored, so anything a caller writes to it, such as moviePath,
        // is lost on the next call.
        return new MovieInfo(); 
    }

    public static MovieInfo NextMovie()
    {
        if (movies != null)
        {
			// The increment happens before the comparison. With 3 movies and the cursor at 2, it
			// becomes 3, which is past the last entry, so it wraps to 0.
			if(++currentMovieIndex > movies.Length - 1)
			{
				Debug.Log ("WRAPPING DETECTD = " + currentMovieIndex);
				currentMovieIndex = 0;
			}
        }
        return CurrentMovie();
    }

    public static MovieInfo PrevMovie()
    {
        if (movies != null)
        {
			// From 0 the cursor drops to -1 and wraps to the last entry. With an empty array that
			// is -1, and CurrentMovie returns an empty MovieInfo.
			if(--currentMovieIndex < 0)
			{
				currentMovieIndex = movies.Length - 1;
			}
        }
        return CurrentMovie();
    }

    /// <summary>
    /// This reads one entry without moving the cursor. An invalid index returns the current movie
    /// instead.
    /// </summary>
    public static MovieInfo MovieAtIndex(int movieIndex)
    {
        if (movies != null)
        {
			if(movieIndex >= 0 && movieIndex < movies.Length)
			{
		        return movies[movieIndex];
	        }
		}

        return CurrentMovie();
    }
	
	/// <summary>
	/// Any out-of-range index, negative or too large, moves the cursor to the last movie. For
	/// example, 5 with 3 movies gives 2.
	/// </summary>
	public static MovieInfo MoveToMovieAtIndex(int movieIndex)
    {
        if(movies != null)
        {
			if(movieIndex >= 0 && movieIndex < movies.Length)
			{
                currentMovieIndex = movieIndex;
			}
			else
			{
				currentMovieIndex = movies.Length - 1;
			}
        }

        return CurrentMovie();
    }

    /// <summary>
    /// The loop checks the next movie first and at most movies.Length times, returning the first
    /// one whose file exists locally. With 3 movies, the cursor at 0 and only movie 0 stored, it
    /// checks 1, then 2, then 0, and returns movie 0. If none exist, the full cycle leaves the
    /// cursor where it started.
    /// </summary>
    public static MovieInfo AdvanceNextMovieDownload()
    {
		int movieCount = movies.Length;
		while(movieCount > 0)
		{
	        MovieInfo movieInfo = NextMovie();
			
			Debug.Log ("Advancing to " + currentMovieIndex);
			
	        string localDownloadPath = ContentManager.GetFullAssetPath(movieInfo.movieServerPath);
	        if (ContentManager.AssetExistsLocally(localDownloadPath))
	        {
	            return movieInfo;
	        }
			
			movieCount--;
		}

        return CurrentMovie();
    }
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    void End()
    {
        foreach (MovieInfo movie in movies)
        {
            Debug.Log("MOVIE PATH = " + movie.menuCardPath);
        }
    }
	
	/// <summary>
	/// Success runs only after both stages finish. Failure is passed to each stage, and a failed
	/// first stage means the image stage never starts.
	/// </summary>
	public void UpdateAssets(Action success, Action failure)
	{
		// Then get the new data if the server has it
		StartCoroutine(DownloadMovieInfo(delegate() 
		{
			// Then preload any new images
			StartCoroutine(DownloadMovieInfoAssets(delegate() 
			{
				if(success != null)
				{
					success();
				}
			}, failure));
			
		}, failure));
		
	}
	
    public IEnumerator DownloadMovieInfo(Action success, Action failure)
    {
		var query = ParseObject.GetQuery("MovieInfo");
	    // FindAsync runs as a Task. The coroutine polls it once per frame, so the result is
	    // handled on Unity's main thread.
	    Task<IEnumerable<ParseObject>> queryTask = query.FindAsync();
	    while (!queryTask.IsCompleted)
	        yield return null;

	    if (queryTask.IsFaulted || queryTask.IsCanceled)
	    {
			if(failure != null)
			{
				failure();
			}
	    }
	    else
	    {
			IEnumerable<ParseObject> results = queryTask.Result;

	        var movieList = new List<MovieInfo>();
			
			int movieIndex = 0;
	        foreach (var item in results)
	        {
				string actualAvailability = StringForKey(item, "availability");
				// "test" entries pass the filter as "download". However, info.availability below
				// stores the raw field, so those movies keep "test".
				if(actualAvailability.Equals("test"))
				{
					actualAvailability = "download";
				}
				
	            // Any other availability, including the empty string for a missing key, leaves the
	            // entry out of the catalog.
	            if (actualAvailability.Equals("download") || actualAvailability.Equals("coming-soon"))
	            {
	                MovieInfo info = new MovieInfo();
	                info.title = StringForKey(item, "title");
					info.tagline = StringForKey(item, "tagline");
					info.availability = StringForKey(item, "availability");
	                info.description = StringForKey(item, "description");
	                info.menuCardServerPath = StringForKey(item, "movieCardPath");
	                info.heroCardServerPath = StringForKey(item, "movieHeroCardPath");
	                info.androidMovieSize = StringForKey(item, "androidDownloadSize");
	                info.iosMovieSize = StringForKey(item, "iosDownloadSize");
					info.youTubeLink = StringForKey(item, "youTube360Link");
					// This counts only kept entries, so each movieIndex equals the entry's
					// position in the final array.
					info.movieIndex = movieIndex++;
	
					// Devices matched by Supports2kVideo get the androidMoviePath field. All
					// others get iOSMoviePath.
					if(Supports2kVideo())
					{
						Debug.Log("SUPPORTS 2K VIDEO DETECTED");
	               		info.movieServerPath = StringForKey(item, "androidMoviePath");
	            	}
					else
					{
	                	info.movieServerPath = StringForKey(item, "iOSMoviePath");
					}
					
					string localDownloadPath = ContentManager.GetFullAssetPath(info.movieServerPath);
					// moviePath is set only when the file is already on the device. Otherwise it
					// stays null.
					if(ContentManager.AssetExistsLocally(localDownloadPath))
					{
		                info.moviePath = localDownloadPath;
					}
					
	                movieList.Add(info);
	            }
	        }

	        // Only the array is replaced. currentMovieIndex is left as it was and may now point to
	        // a different movie or past the end.
	        movies = movieList.ToArray();

			if(success != null)
			{
	        	success();
			}
	    }
    }
	
	private bool Supports2kVideo()
	{
		
		// The model is lowercased first, so the checks below match regardless of letter case.
		string deviceModel = SystemInfo.deviceModel.ToLower();
		
		if (!string.IsNullOrEmpty(deviceModel))
		{
			Debug.Log("DEVICE_MODEL = "  + deviceModel);

			// The prefix checks match model strings such as "samsung sm-g920f" directly.
			if(deviceModel.StartsWith("samsung sm-g920"))
			{
				return true;
			}

			if(deviceModel.StartsWith("samsung sm-n910"))
			{
				return true;
			}
			
			if(deviceModel.StartsWith("samsung sm-n915"))
			{
				return true;
			}

			if(deviceModel.StartsWith("samsung-sm-g920"))
			{
				return true;
			}
			
			if(deviceModel.StartsWith("samsung-sm-n915"))
			{
				return true;
			}

			// These looser checks accept the parts in any position and with any separators. So
			// "samsung_sm_n910c" passes here even though it fails the prefix checks.
			if(deviceModel.Contains("samsung") &&
			   deviceModel.Contains("sm") &&
			   deviceModel.Contains("n910"))
			{
				return true;
			}
			
			if(deviceModel.Contains("samsung") &&
			   deviceModel.Contains("sm") &&
			   deviceModel.Contains("n915"))
			{
				return true;
			}
			
			if(deviceModel.Contains("samsung") &&
			   deviceModel.Contains("sm") &&
			   deviceModel.Contains("g920"))
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// A null result keeps the previous heroCardPath, but the callback is still forwarded so the
	/// caller can count it.
	/// </summary>
	void DownloadMovieHeroImage(MovieInfo movie, Action<string> fileCompletion)
	{
		contentManager.GetCachedAsset(movie.heroCardServerPath, delegate(string filePath) 
		{
			if(filePath != null)
			{
				movie.heroCardPath = filePath;
			}
			
			if(fileCompletion != null)
			{
				fileCompletion(filePath);
			}
		});
	}
	
	void DownloadMovieMenuImage(MovieInfo movie, Action<string> fileCompletion)
	{
		contentManager.GetCachedAsset(movie.menuCardServerPath, delegate(string filePath) 
		{
			if(filePath != null)
			{
				movie.menuCardPath = filePath;
			}
			
			if(fileCompletion != null)
			{
				fileCompletion(filePath);
			}
		});
	}
	
	private IEnumerator DownloadMovieInfoAssets(Action success, Action failure)
    {
		// Two images per movie, so 3 movies need 6 callbacks before success.
		int numTotalImages = movies.Length * 2;
		
		bool loadError = false;
		int count = 0;
		foreach(MovieInfo movie in movies)
		{
			// count and loadError are captured by the callbacks, so this coroutine sees updates
			// whenever the downloads finish.
			DownloadMovieMenuImage(movie, delegate(string filePath) 
			{
				if(filePath == null)
				{
				   	loadError = true;
				}
				count++;
			});
			
			DownloadMovieHeroImage(movie, delegate(string filePath) 
			{
				if(filePath == null)
				{
				   	loadError = true;
				}
				count++;
			});
		}
			
		// The wait ends at the first error without waiting for outstanding downloads. An empty
		// catalog needs 0 images and succeeds at once.
		while(count < numTotalImages && !loadError)
		{
			yield return null;
		}

		// At most one of success or failure runs, chosen by loadError.
		if(!loadError && success != null)
		{
			success();
		}

		if(loadError && failure != null)
		{
			failure();
		}
	}
	
	private string StringForKey(ParseObject item, string key)
	{
        string value;
        // A missing key yields the empty string rather than null, so the Equals calls in
        // DownloadMovieInfo do not throw for it.
        if (item.TryGetValue(key, out value))
        {
			return value;
		}
		
		return string.Empty;
	}
}
