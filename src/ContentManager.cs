/*
 * Fetches files from an Amazon S3 bucket through signed GET URLs, caches them under
 * Application.persistentDataPath, and loads cached images from disk as sprites or textures. Both
 * download paths first build a signed URL with EncodedS3RequestUrl, which HMAC1Sign signs.
 * DownloadFile holds the whole body in memory through WWW, while DownloadLargeFile streams it to a
 * staging file with WebClient and then moves that file into place. Results come back through
 * callbacks: progress gets values from 0 to 1, and completion gets the local file path, or null on
 * failure. Server paths double as relative local paths, so they are expected to start with '/'.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

public class ContentManager : MonoBehaviour {
    /// <summary>
    /// Set only by SharedInstance; an instance created any other way is not stored here.
    /// </summary>
    static ContentManager instance;
    
    private static readonly string AWS_ACCESS_KEY_ID = "YOUR_AWS_ACCESS_KEY_ID";
    private static readonly string AWS_SECRET_ACCESS_KEY = "YOUR_AWS_SECRET_ACCESS_KEY";
    private static readonly string AWS_BUCKET = "/example-content-bucket";
    /// <summary>
    /// Seconds a signed URL stays valid, counted from the moment EncodedS3RequestUrl runs.
    /// </summary>
    private static readonly int AWS_TIMEOUT = 55; // time till rquest expires

	/// <summary>
	/// Written by the WebClient handlers and polled by DownloadLargeFile, so these two fields are
	/// shared by every large download on this instance.
	/// </summary>
	protected int downloadCompleted;		// 0 = in progress, 1 = completed, -1 = failed
	protected float progressLevel;		// 0..1

    /// <summary>
    /// On first access this creates a GameObject named ContentManager with this component and
    /// returns that same component afterwards; coroutines started through it run on that object.
    /// </summary>
    public static ContentManager SharedInstance {
        get {
            if (instance == null) {
                instance = new GameObject("ContentManager").AddComponent<ContentManager>();
            }
                
            return instance;
        }
    }

    // ------------------------------------------------------------------------

    string AmazonS3BaseUrl() {
        return Environment.GetEnvironmentVariable("S3_BASE_URL") ?? "https://" + AWS_BUCKET.Substring(1) + ".s3.amazonaws.com";
    }
    
    /// <summary>
    /// do the actual request
    /// </summary>
    /// <param name="serverPath"></param>
    /// <param name="progress"></param>
    /// <param name="completion">callback for when the request is done - (cached file path/null)</param>
    /// <returns></returns>
    public IEnumerator DownloadFile(string serverPath, Action<float> progress, Action<string> completion) {
        if (progress != null) {
            progress(0);
        }
        
        // Each call signs a new URL, valid for AWS_TIMEOUT seconds from now.
        string encodedUrl = EncodedS3RequestUrl(serverPath, "GET");
        WWW www = new WWW(encodedUrl);
        // Some failures show up as soon as WWW is constructed; they end the coroutine with
        // completion(null) before any frame is yielded.
        if(!String.IsNullOrEmpty(www.error)) {
            Debug.Log ("<**> IMMEDIATE ERROR for: [" + serverPath + "] www.error: " + www.error);
            if (completion != null) {
                completion(null);
            }
            yield break;
        }
        while(!www.isDone) {
            Debug.Log ("<**> DownloadFile tick for: [" + serverPath + "]");
            if (progress != null) {
                progress(www.progress);
            }
            yield return null;
        }
        
        Debug.Log ("<**> DownloadFile DONE for: [" + serverPath + "]");

        if(!String.IsNullOrEmpty(www.error)) {
            Debug.Log ("<**> ERROR! for: [" + serverPath + "] www.error: " + www.error);

            if (completion != null) {
                completion(null);
            }
        }
        else {
            Debug.Log ("<**> DownloadFile SUCCESS! for: [" + serverPath + "]");
            
            // The file goes to persistentDataPath plus serverPath, the same path GetCachedAsset
            // looks for; missing parent folders are created and an existing file is overwritten.
            string destination = GetFullAssetPath(serverPath);
            System.IO.FileInfo file = new System.IO.FileInfo(destination);
            file.Directory.Create();
            System.IO.File.WriteAllBytes(destination, www.bytes);
            if (progress != null) {
                progress(1);
            }
            if (completion != null) {
                completion(destination);
            }
        }
    }
    
    /**
     returns the cached file path, downloading the file first when it is not cached yet
     **/
    public void GetCachedAsset(string serverPath, Action<string> fileCompletion) {
        string localPath = GetFullAssetPath(serverPath);
        bool needsToDownload = true;
        // Only existence is checked, not age or size, so a cached file is never refreshed here.
        // When the file exists, fileCompletion runs synchronously before this method returns;
        // otherwise it runs frames later from the download coroutine, with null on failure.
        if (AssetExistsLocally(localPath)) {
            needsToDownload = false;
        }
        
        if (needsToDownload) {
            LoadAsset(serverPath, null, (filePath) => {
				if (fileCompletion != null) {
					fileCompletion(filePath);
				}
            });
        }
        else if (fileCompletion != null) {
			fileCompletion(localPath);
        }
    }

    /// <summary>
    /// LoadAsset and DownloadAsset start the same coroutine on this component.
    /// </summary>
    public void LoadAsset(string serverPath, Action<float> progress, Action<string> block) {
        StartCoroutine(DownloadFile(serverPath, progress, block));
    }

	public void DownloadAsset(string serverPath, Action<float> progress, Action<string> block) {
		StartCoroutine(DownloadFile(serverPath, progress, block));
	}

	public void LoadLargeAsset(string serverPath, Action<float> progress, Action<string> block) {
		StartCoroutine(DownloadLargeFile(serverPath, progress, block));
	}

	/// <summary>
	/// Key and message are both encoded as ASCII, so characters outside that range become '?'
	/// before hashing; the 20 byte HMAC-SHA1 digest is returned as 28 Base64 characters.
	/// </summary>
	string HMAC1Sign(string message, string key)
    { 
        Encoding encoding = new ASCIIEncoding();
        HMACSHA1 hmacSha1 = new HMACSHA1(encoding.GetBytes(key)); 
        byte[] hashBytes = hmacSha1.ComputeHash(encoding.GetBytes(message));
        return Convert.ToBase64String(hashBytes);
    }
    
	string EncodedS3RequestUrl (string serverPath, string request) 
    { 
        // create timestamp  
		DateTime date = DateTime.UtcNow;
		DateTime expiration = date.AddSeconds(AWS_TIMEOUT);
		DateTime unixEpoch = new DateTime(1970, 1, 1);
		
		// Expires is whole seconds since 1970 UTC; the cast truncates any fraction.
		int secondsSinceEpoch = (int) ( expiration - unixEpoch ).TotalSeconds;
		
		// String to sign for S3 query-string authentication: verb, empty Content-MD5, empty
		// Content-Type, expiry, then bucket plus path. For a GET on /a/b.mp4 it is GET, three
		// newlines, the expiry, a newline and /example-content-bucket/a/b.mp4.
		string canonicalString = request+ "\n\n\n" + secondsSinceEpoch + "\n" + AWS_BUCKET + serverPath;

        Debug.Log ("canonicalString = " + canonicalString);
		string signature = HMAC1Sign(canonicalString, AWS_SECRET_ACCESS_KEY);
		// A Base64 signature can contain '+', '/' and '=', so it is URL-escaped before going into
		// the query.
		string query = "?AWSAccessKeyId=" + AWS_ACCESS_KEY_ID + 
			"&Expires=" + secondsSinceEpoch + 
			"&Signature=" + WWW.EscapeURL(signature);
		
		// serverPath is appended unescaped, so the URL path is the same string that was signed.
		string url = AmazonS3BaseUrl() + serverPath;
        Debug.Log ("ENCODED REQUEST = " + url);
		
		return url + query;
	}
    
    IEnumerator LoadImageAsset (string assetPath, Action<float> progress, Action<Sprite> image) {
        string fullPath = "file://" + assetPath;
        WWW www = new WWW(fullPath);
        
        if (progress != null) {
            progress(0);
        }
        
        if (www.error != null || !System.IO.File.Exists(assetPath)) {
            Debug.Log ("ERROR COULD NOT LOAD IMAGE ASSET");
            if (image != null) {
                image(null);
            }
        } else {
            while (!www.isDone) {
                if (progress != null) {
                    progress(www.progress);
                }
                yield return null;
            }
            if (progress != null) {
                progress(1);
            }
            
            Texture2D texture = www.texture;
            if (texture != null) {
                // Pivot Vector2.zero puts the sprite origin at its bottom-left corner; at 100
                // pixels per unit a 512 pixel wide texture is 5.12 units wide.
                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero, 100);

                if (image != null) {
                    image(sprite);
                }
                // Runs after image has received the sprite, so anything the callback keeps a
                // reference to survives the unload.
                Resources.UnloadUnusedAssets();
            } else {
                if (image != null) {
                    image(null);
                }
            }
        }
    }
    
    IEnumerator LoadTextureAsset (string assetPath, Action<float> progress, Action<Texture2D> texture) {
        string fullPath = "file://" + assetPath;
        WWW www = new WWW(fullPath);
        
        if (progress != null) {
            progress(0);
        }
        
        if (www.error != null || !System.IO.File.Exists(assetPath)) {
            Debug.Log ("ERROR COULD NOT LOAD IMAGE ASSET");
            if (texture != null) {
                texture(null);
            }
        } else {
            while (!www.isDone) {
                if (progress != null) {
                    progress(www.progress);
                }
                yield return null;
            }
            if (progress != null) {
                progress(1);
            }
            
            if (texture != null) {
                texture(www.texture);
            }
        }
    }
    
    public void LoadLocalImageAsset(string assetPath, Action<float> progress, Action<Sprite> image) {
        StartCoroutine(LoadImageAsset(assetPath, progress, image));
    }
    
    public void LoadLocalTextureAsset(string assetPath, Action<float> progress, Action<Texture2D> texture) {
        StartCoroutine(LoadTextureAsset(assetPath, progress, texture));
    }

    /// <summary>
    /// Blocks until a response arrives; any exception, including the WebException that GetResponse
    /// throws for error status codes, gives null.
    /// </summary>
    HttpWebResponse GetServerResponse(string uri) {
        try {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri);
            return (HttpWebResponse)request.GetResponse();
        } catch (Exception) {
        }
        return null;
    }
    
	void OnApplicationPause (bool pauseStatus) 
    {
	}

    IEnumerator DownloadLargeFile(string serverPath, Action<float> progress, Action<string> block) {
        // The staging path does not depend on serverPath: every large download uses the same temp
        // file under persistentDataPath.
        string filePath = GetTempAssetPath(serverPath);
            if (progress != null) {
                progress(0);
            }
      
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            file.Directory.Create();
        
            string encodedUrl = EncodedS3RequestUrl(serverPath, "GET");
            Debug.Log ("<**> ENCODED: " + serverPath);
            
            string destination = GetFullAssetPath(serverPath);
            Debug.Log ("<**> DEST: " + destination);
            
            WebClient downloadClient = new WebClient();
            // The handlers only set fields; the loop below reads them each frame and makes all
            // callback and file calls.
            downloadClient.DownloadProgressChanged += (sender, e) => {
                // ProgressPercentage runs from 0 to 100, so 45 becomes 0.45.
                progressLevel = e.ProgressPercentage / 100f;
            };
            downloadClient.DownloadFileCompleted += (sender, e) => {
                Debug.Log ("Download completed");
                
                if (e.Error == null) {
                    // we're fine! The last progress event may arrive after this one.
                    progressLevel = 1;
                    downloadCompleted = 1;
                    Debug.Log ("<**> (success) Download completed");
                }
                else {
                    downloadCompleted = -1;
                    Debug.Log ("<**> (FAIL) Download completed" + e.Error.Message);
                }
            };
            
            // Reset before starting, so a value left by an earlier download cannot end the loop at
            // once.
            downloadCompleted = 0;
            progressLevel = 0;
            
            Uri uri = new Uri(encodedUrl);
            downloadClient.DownloadFileAsync(uri, filePath);
         
            // Polls once per frame until the completion handler sets 1 or -1.
            while (downloadCompleted == 0) {
                Debug.Log ("<**> progressLevel" + progressLevel);
                if (progress != null) {
                    progress(progressLevel);
                }

                yield return null;
            }
                
            // A completion without error also sets progressLevel to 1, so this needs no 99 or 100
            // percent progress event to have been seen first.
            if (downloadCompleted == 1 && progressLevel > 0.98) {
                Debug.Log ("<**> DL complete, should be there!");
                
                // rempve previous file
                if (System.IO.File.Exists(destination)) {
                    System.IO.File.Delete(destination);
                }
                
                System.IO.FileInfo finalfile = new System.IO.FileInfo(destination);
                finalfile.Directory.Create();
            
                // After the move the staging file is gone, so the next large download starts from
                // an empty path.
                System.IO.File.Move(filePath, destination);
                
                if (progress != null) {
                    progress(1);
                }
                
                if (block != null) {
                    block(destination);
                }
            }
            else {
                // Reached on a reported error, or when the last progress seen stayed at or below
                // 0.98.
                Debug.Log ("<**> DL complete, BUT LOOKS LIKE AN ERROR!!");
                
                if (block != null) {
                    block(null);
                }
            }
    }
    
    public static string GetFullAssetPath(string serverPath) {
        // Plain concatenation: /videos/a.mp4 becomes persistentDataPath/videos/a.mp4, so
        // serverPath needs its leading slash.
        return Application.persistentDataPath + serverPath;
    }
    
    public static string GetTempAssetPath(string serverPath) {
        return Application.persistentDataPath + "/legendary-vr-tmp.data";
    }
    
    public static bool AssetExistsLocally(string localPath) {
        // True when the path is non-null and a file exists there; a directory at that path counts
        // as missing.
        return LocalAssetLastModified(localPath) != null;
    }

    /// <summary>
    /// Returns a FileInfo for an existing file, or null for a null path or a missing file.
    /// </summary>
    public static System.IO.FileInfo LocalAssetLastModified(string localPath) {
        if (localPath == null) {
            return null;
        }
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(localPath);
        if (fileInfo == null || ! fileInfo.Exists) {
            return null;
        }
        
        return fileInfo;
    }
}
