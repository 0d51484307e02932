using UnityEngine;
using System;
using System.IO;

///////////////////////////////////////////////////////////////////////
// MovieInfo - Meta Data about a movie
///////////////////////////////////////////////////////////////////////
public class MovieInfo
{
    // Title of VRExperience
    public string title;

    // TagLine of VRExperience
    public string tagline;

    // Availability of VRExperience "download", "coming-soon"
    public string availability;

    // VRExperience Description
    public string description;

    // Android Download Size
    public string androidMovieSize;

    // IOS Download Size
    public string iosMovieSize;

    // Public access path to the Movie Card Image
    public string heroCardServerPath;

    // Public access path to the Movie Card Image
    public string menuCardServerPath;

    // Local path to the Hero Card Image
    public string heroCardPath;

    // Local path to the Menu Card Image
    public string menuCardPath;

    // Youtube 360 Video Link
    public string youTubeLink;

    // Server path to the VRExperience Movie
    public string movieServerPath;

    // Local block storage path to the VRExpereince movie
    public string moviePath;

    public int movieIndex;

    public Sprite menuCardImage;
    public Sprite heroCardImage;

    // Date the movieCard was last updated
    public System.DateTime movieCardUpdated;

    // Date the movieHeroCard was last updated
    public System.DateTime movieHeroCardUpdated;

    // Date the iOSMovie was last updated
    public System.DateTime iOSMovieUpdated;

    // Date the Android Movie was last updated
    public System.DateTime androidMovieUpdated;

    /// <summary>
    /// Returns androidMovieSize on every platform; iosMovieSize is not consulted.
    /// </summary>
    public string FileSizeString()
    {
		return androidMovieSize;
    }

    public void DebugLog()
    {
        Debug.Log("title = " + title);
        Debug.Log("tagline = " + tagline);
        Debug.Log("availability = " + availability);
        Debug.Log("description = " + description);
        Debug.Log("heroCardPath = " + heroCardPath);
        Debug.Log("menuCardPath = " + menuCardPath);

        Debug.Log("movieServerPath = " + movieServerPath);
        Debug.Log("moviePath = " + moviePath);
    }

    /// <summary>
    /// True when no local file exists or it is not newer than movieCardUpdated. Only
    /// movieCardUpdated is compared, whichever asset path is passed; an equal timestamp counts as
    /// needing download.
    /// </summary>
    bool NeedsDownload(string localAssetPath)
    {
        FileInfo localAssetInfo = ContentManager.LocalAssetLastModified(localAssetPath);
        if (localAssetInfo != null)
        {
            // A file written at exactly movieCardUpdated still returns true.
            if (localAssetInfo.LastWriteTime > movieCardUpdated)
            {
                return false;
            }
        }

        return true;
    }
}
