/*
 * Portrait menu for choosing a movie. Three Image cards form a carousel: card 1 sits in the center
 * and shows the current movie, while cards 3 and 2 are the slots the next and previous movies
 * slide in from. A left or right swipe, or an arrow button, loads the neighbour's image through
 * ContentManager. Update then animates the swap for 0.15 s and copies the sprite into card 1
 * before snapping every card back. A slide-out shelf of buttons is built one per frame. Tapping a
 * card or a shelf button opens a download or playback screen, depending on whether the movie file
 * is on the device.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.IO;

public class MainMovieMenuViewController : MonoBehaviour {

	public ContentManager contentManager;
	public MovieManager movieManager;
    public GameObject waitCursor;
    public GameObject modalPanel;
    public GameObject currentMovieCard1;
    public GameObject currentMovieCard2;
    public GameObject currentMovieCard3;
    public Canvas     canvas;

    public GameObject shelfContentPanel;
    public GameObject shelfButtonPrefab;
    public GameObject dividerLineImage;
    public GameObject scrollView;
    /// <summary>
    /// Set only after the shelf finishes building; OpenContentTray will not open before then.
    /// </summary>
    bool trayLoaded = false;

    public Sprite movieCardImage1;
    public Sprite movieCardImage2;
    public Sprite movieCardImage3;

    public Animator contentTrayGroup;
    public GameObject fadeTransition;

    Vector3 startPosition1;
    Vector3 endPosition1;
    Vector3 startPosition2;
    Vector3 endPosition2;
    Vector3 startPosition3;
    Vector3 endPosition3;

    float carouselStartTime;
    int   carouselSpin = 0; //0 no spin, 1 movie1 -> movie2 , -1 movie1 <- movie2

    /// <summary>
    /// True from a spin request until the neighbour's card image has loaded; it blocks further
    /// requests in that time.
    /// </summary>
    bool processingClick = false;
    public float minSwipeDistX = 50f;
    public float minSwipeDistY;
    Vector2 startPos;
    Vector2 startPosition;
    float   startTime;
    Vector2 fingerStartPos;
    float  fingerStartTime;
    bool isSwipe;

    void LoadSlideOutShelf(){
        StartCoroutine(LoadSlideOutButtons());
    }
    
    /// <summary>
    /// Sizes the content panel to hold every movie, then places a button and a divider per movie
    /// from the top down, one per frame. Example: button height 100, canvas scale 2 and 10 movies
    /// give a panel 1450 tall; each divider sits 245 below its button, and each row is 290 below
    /// the last.
    /// </summary>
    IEnumerator LoadSlideOutButtons(){
        RectTransform shelfRect = shelfContentPanel.GetComponent<RectTransform>();
        RectTransform scrollRect = scrollView.GetComponent<RectTransform>();
        RectTransform pt = shelfButtonPrefab.GetComponent<RectTransform>();
        int numItems = MovieManager.MovieCount();
        float buttonHeight = pt.rect.height;
        float rowSpacing = 45;
        float itemHeight = buttonHeight + rowSpacing;
        shelfRect.sizeDelta = new Vector2(shelfRect.rect.width, itemHeight * numItems);
        // Placement uses transform.position, so canvas-unit sizes are multiplied by the canvas
        // scale factor; the first row starts at the scroll view's height.
        float dy = scrollRect.rect.height * canvas.scaleFactor;

        for (int i = 0; i < numItems; i++) {
            GameObject button = Instantiate(shelfButtonPrefab) as GameObject;
            button.transform.SetParent (shelfContentPanel.transform, false);
            button.transform.position = new Vector3(-100.0f * canvas.scaleFactor, dy, 0f);
            SetupButtonWithIndex(button, i);
             
            // add divider line            
            GameObject divider = Instantiate(dividerLineImage) as GameObject;
            divider.transform.SetParent(shelfContentPanel.transform, false);
            float delta = dy - (buttonHeight + (rowSpacing * 0.5f)) * canvas.scaleFactor;
            divider.transform.position = new Vector3(-100.0f * canvas.scaleFactor, delta, 0f);

            dy -= itemHeight * canvas.scaleFactor;
            yield return null;
        }

        trayLoaded = true;
    }

	/// <summary>
	/// index is a parameter, so each listener keeps its own value. A click makes that movie current
	/// and goes straight to LoadMovieScreen without checking the carousel.
	/// </summary>
	void SetupButtonWithIndex(GameObject button, int index){
		Button btn = button.GetComponent<Button>();
        MovieInfo movie = MovieManager.MovieAtIndex(index);
        UpdateMenuCardImage(button, movie, null);  

		btn.onClick.AddListener(delegate {
			MovieManager.MoveToMovieAtIndex(index);	
			Debug.Log("On button click " + index);
			LoadMovieScreen();
		});
	}

    /// <summary>
    /// Ignored while a spin is running or its card image is still loading. The spin starts only
    /// after the new card image has loaded; a movie with a null menuCardPath spins in blank.
    /// </summary>
    void StartCarousel(int direction){

        if (carouselSpin == 0 && !processingClick) {
            processingClick = true;
            // Any positive direction spins forward; zero also counts as forward, because
            // Mathf.Sign(0) returns 1.
            int spin = (int)Mathf.Sign(direction);
            if(spin == 1){
                // The next movie goes into card 3 and the previous one into card 2; these are the
                // slots Update slides toward the center.
                MovieInfo movie = MovieManager.NextMovie();                
                UpdateMenuCardImage(currentMovieCard3, movie, () => { 
                    Debug.Log("MOVIE_INDEX = " + movie.movieIndex);
                    processingClick = false;
                    carouselSpin = spin;
                    carouselStartTime = Time.time;
                });
            }else{
                MovieInfo movie = MovieManager.PrevMovie();
                UpdateMenuCardImage(currentMovieCard2, movie, () => { 
                    processingClick = false;
                    carouselSpin = spin;                    
                    carouselStartTime = Time.time;
                });
            }
        }
	}

    /// <summary>
    /// On resume from pause, assets are refreshed in the background and a failure is ignored.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if(!pauseStatus){
            movieManager.UpdateAssets(() => { 
                Debug.Log("Updated asset operation completed"); 
            },() =>{
            });
        }
    }

	/// <summary>
	/// completion runs only after the sprite is set. When menuCardPath is null, a card with a
	/// completion is left blank and completion runs; one without is left as it is.
	/// </summary>
	void UpdateMenuCardImage(GameObject menuCard, MovieInfo movie, Action completion){

        if(movie.menuCardPath != null){
            // The sprite is applied inside the load callback, so the card keeps its old image
            // until loading ends.
            contentManager.LoadLocalImageAsset(movie.menuCardPath,null, (Sprite sprite) => {
                
                Image img1 = menuCard.GetComponent<Image>();
                img1.sprite = sprite;

                if(completion != null){
                    completion();
                }

            });
        }else{
            Debug.Log("MOVIE CARD PATH NULL");
            if(completion != null){
                menuCard.GetComponent<Image>().sprite = null;
                completion();
            }
        }
    }

	void DisplayLoadingIndicator(bool display){
        modalPanel.SetActive(display);
        waitCursor.SetActive(display);
    }

    /// <summary>
    /// Card 1 gets the current movie before Start caches positions; VR mode is turned off for this
    /// flat menu.
    /// </summary>
    void Awake(){
		Screen.orientation = ScreenOrientation.Portrait;
        
        MovieInfo movie = MovieManager.CurrentMovie();
        UpdateMenuCardImage(currentMovieCard1, movie, null);
        carouselSpin = 0;
        Cardboard.SDK.VRModeEnabled = false;
    }

    // Use this for initialization
    void Start() {

        // Caches the card slots as laid out in the scene: card 1 is the center, card 2 the
        // previous slot and card 3 the next slot. A forward spin moves card 1 to card 2's slot and
        // card 3 to the center; a backward spin moves card 1 to card 3's slot and card 2 to the
        // center.
        startPosition1 = currentMovieCard1.transform.position;
        endPosition1 = currentMovieCard2.transform.position;
        startPosition2 = currentMovieCard3.transform.position;
        endPosition2 = startPosition1;

        startPosition3 = currentMovieCard2.transform.position;
        endPosition3 = startPosition1;

        LoadSlideOutShelf();
    }

    /// <summary>
    /// Restores every card to its cached slot and full scale. Card 1 already holds the new sprite,
    /// so the snap back looks like the spin has landed.
    /// </summary>
    void ResetCarousel(){
        //normalize scales and position
        currentMovieCard1.transform.position = startPosition1;
        currentMovieCard2.transform.position = startPosition3;
        currentMovieCard3.transform.position = startPosition2;
        currentMovieCard1.transform.localScale = Vector3.one;
        currentMovieCard2.transform.localScale = Vector3.one;
        currentMovieCard3.transform.localScale = Vector3.one;
    }

    // Update is called once per frame
    void Update() {

        // Forward spin: card 1 finishes moving and shrinking to half scale at 0.1 s (10 × 0.1 =
        // 1). Card 3 finishes growing into the center at about 0.071 s (1/14). Lerp clamps both
        // after that.
        if (carouselSpin == 1) {
            float currTime = Time.time;
            float elapsedTime = currTime - carouselStartTime;
            float smallScale = 0.5f;

            //spin animations
            float lerpSpeed = 10.0f;
            Vector3 currPos = Vector3.Lerp(startPosition1, endPosition1, elapsedTime * lerpSpeed);
            Vector3 currScale = Vector3.Lerp(Vector3.one, new Vector3(smallScale, smallScale, smallScale), elapsedTime * lerpSpeed);
            currentMovieCard1.transform.position = currPos;
            currentMovieCard1.transform.localScale = currScale;

            elapsedTime = currTime - carouselStartTime;
            currPos = Vector3.Lerp(startPosition2, endPosition2, elapsedTime * 14f);
            currScale = Vector3.Lerp(new Vector3(smallScale, smallScale, smallScale), Vector3.one, elapsedTime * 14f);
            currentMovieCard3.transform.position = currPos;
            currentMovieCard3.transform.localScale = currScale;

            // At 0.15 s the spin ends: card 1 takes card 3's sprite and the cards reset, leaving
            // card 1 in the center again.
            if (elapsedTime >= 0.15f) {
                carouselSpin = 0;
                Image img1 = currentMovieCard1.GetComponent<Image>();
                img1.sprite = currentMovieCard3.GetComponent<Image>().sprite;
                ResetCarousel();
            }
        } else if (carouselSpin == -1) {
            float currTime = Time.time;
            float elapsedTime = currTime - carouselStartTime;
            float smallScale = 0.5f;
            
            //spin animations
            float lerpSpeed = 10.0f;
            Vector3 currPos = Vector3.Lerp(startPosition1, startPosition2, elapsedTime * lerpSpeed);
            Vector3 currScale = Vector3.Lerp(Vector3.one, new Vector3(smallScale, smallScale, smallScale), elapsedTime * lerpSpeed);
            currentMovieCard1.transform.position = currPos;
            currentMovieCard1.transform.localScale = currScale;

            elapsedTime = currTime - carouselStartTime;
            currPos = Vector3.Lerp(startPosition3, startPosition1, elapsedTime * 14f);
            currScale = Vector3.Lerp(new Vector3(smallScale, smallScale, smallScale), Vector3.one, elapsedTime * 14f);
            currentMovieCard2.transform.position = currPos;
            currentMovieCard2.transform.localScale = currScale;

            if (elapsedTime >= 0.15f) {
                carouselSpin = 0;
                Image img1 = currentMovieCard1.GetComponent<Image>();
                img1.sprite = currentMovieCard2.GetComponent<Image>().sprite;
                ResetCarousel();
            }
        }else{

            // Touches are read only while no spin is running.
            if(Input.touchCount > 0)
            {
                Debug.Log("Input.touchCount" + Input.touchCount);

                foreach (Touch touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            Debug.Log("isSwipe = true");
                            isSwipe = true;
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;

                            break;

                        case TouchPhase.Canceled:
                            Debug.Log("Canceled");
                            isSwipe= false;

                            break;

                        case TouchPhase.Moved:

                            break;

                        case TouchPhase.Ended:
                            Debug.Log("TouchPhase.Ended");
                             
                            // Only a stroke that passes SwipeThreshold counts. If it is mainly
                            // horizontal, moving left (negative x) shows the next movie and moving
                            // right the previous one; a mainly vertical swipe changes no card.
                            if (SwipeThreshold(touch.position))
                            {
                                Debug.Log("SwipeThreshold");
                                Vector2 delta = touch.position - fingerStartPos;
                                Vector2 direction = Vector2.zero;
                                
                                if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                                {
                                    direction = Vector2.right * Mathf.Sign(delta.x);

                                    if(direction.x < 0) // left
                                    {
                                        NextMovieCard();
                                        Debug.Log("NextMovieCard");
                                    }

                                    if(direction.x > 0) // right
                                    {
                                        PrevMovieCard();
                                        Debug.Log("NextMovieCard");
                                    }        
                                }
                                else
                                {
                                    direction = Vector2.up * Mathf.Sign(delta.y);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Faster strokes may be shorter: under 0.1 s and over 20 px, under 0.2 s and over 30 px, or
    /// under 0.5 s and over 50 px. Example: 0.15 s and 25 px fails, 0.15 s and 35 px passes, and
    /// anything of 0.5 s or longer fails. A canceled touch leaves isSwipe false, so it also fails.
    /// </summary>
    bool SwipeThreshold(Vector2 touchPosition)
    {
        if (isSwipe)
        {
            float gestureTime = Time.time - fingerStartTime;
            float gestureDist = (touchPosition - fingerStartPos).magnitude;
            Debug.Log("gestureTime (" + gestureTime + ") gestureDist (" + gestureDist + ")");

            if(gestureTime < 0.1 && gestureDist > 20){
               return true;
            }else if(gestureTime < 0.2 && gestureDist > 30){
                return true;
            }else if(gestureTime < 0.5 && gestureDist > 50){
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Waits 0.1 s and opens the movie screen only if no spin is running by then, so a tap that
    /// coincides with a swipe spin does not also open a screen.
    /// </summary>
    IEnumerator DelayButtonClick() {      
        yield return new WaitForSeconds(0.1f);
        if (carouselSpin == 0){
            LoadMovieScreen();
        }
    }

    public void LoadMovieInfo(){
        StartCoroutine(DelayButtonClick());
    }

	/// <summary>
	/// Rebuilds the full local path from the server path on every call. The movie's moviePath is
	/// set to that path, or to null if the file is absent, and the choice of screen follows from
	/// it.
	/// </summary>
	void LoadMovieScreen() {
        Debug.Log("LoadMovieScreen");
		MovieInfo movie = MovieManager.CurrentMovie();
        string moviePath = ContentManager.GetFullAssetPath(movie.movieServerPath);
        if(ContentManager.AssetExistsLocally(moviePath)){
        	Debug.Log("AssetExistsLocally");
            movie.moviePath = moviePath;
        }else{
            movie.moviePath = null;
        }
        
         if(movie.moviePath != null){
             Debug.Log("movie.moviePath != nul");
                LoadMovieAvailableScreen();
         }else{
             Debug.Log("movie.moviePath is NULL");
             LoadMovieDownloadScreen();
         }
    }

    void LoadMovieAvailableScreen(){
        AutoFade.LoadLevel("MovieAvailableScreen");
    }

    void LoadMovieDownloadScreen(){
        AutoFade.LoadLevel("MovieDownloadScreen");
    }

    void NextMovieCard() {
        StartCarousel(1);
    }

    void PrevMovieCard() {
        StartCarousel(-1);
    }

    public void LeftButtonPressed() {
        PrevMovieCard();
    }

    public void RightButtonPressed() {
        NextMovieCard();
    }

    /// <summary>
    /// Returns null for a null or empty path or a missing file. LoadImage resizes the 2×2 texture
    /// to the decoded image; the sprite covers the whole texture, pivots at bottom center and uses
    /// 1 pixel per unit.
    /// </summary>
    public static Sprite LoadPNG(string filePath){
        Sprite sprite     = null;
        if (filePath != null && filePath.Length != 0) {
            if (File.Exists(filePath))     {
                byte[] fileData = File.ReadAllBytes(filePath);
                Texture2D tex2D = new Texture2D(2, 2);
                tex2D.LoadImage(fileData);
                sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0), 1);
            }
        }

        return sprite;
    }

    /// <summary>
    /// Reports the tray animator's "open" parameter.
    /// </summary>
    bool ContentTrayOpen(){
        if(contentTrayGroup.GetBool("open")){
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Toggles the tray through the animator's "open" flag and then enables the animator. Opening
    /// is ignored until the shelf is loaded, but the animator is enabled anyway.
    /// </summary>
    public void TrayButtonPressed() {
        if(contentTrayGroup.GetBool("open")){
            CloseContentTray();
        }else{
            OpenContentTray();
        }
        contentTrayGroup.enabled = true;
    }

    void OpenContentTray(){
        if(trayLoaded){
            contentTrayGroup.SetBool("open", true);
        }
    }

    void CloseContentTray(){
        contentTrayGroup.SetBool("open", false);
    }
}
