// The rules the jobs rest on: movie index rules, catalog filtering, swipe thresholds, gaze timing, the credits layout.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>Puts n movies in MovieManager, each with a menu card on disk.</summary>
	void Movies(int n)
	{
		string card = Path.Combine(dir, "card.png");
		File.WriteAllBytes(card, Png);
		MovieInfo[] movies = Enumerable.Range(0, n).Select(i => new MovieInfo { movieIndex = i, movieServerPath = "/movies/m" + i + ".mp4", menuCardPath = card }).ToArray();
		// The private static movies array is replaced by reflection, which skips the catalog load.
		// The current index is left as it was, so a later call may find it past the new end.
		typeof(MovieManager).GetField("movies", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, movies);
	}

	[Fact]
	public void MovieIndexWrapsBothWaysAndFallsBack()
	{
		Movies(3);
		// With three movies starting at index 0, PrevMovie wraps to 2, NextMovie wraps back to 0,
		// index 3 reads as 0, and moving to -1 lands on 2.
		Assert.Equal(2, MovieManager.PrevMovie().movieIndex);
		Assert.Equal(0, MovieManager.NextMovie().movieIndex);
		Assert.Equal(0, MovieManager.MovieAtIndex(3).movieIndex);
		Assert.Equal(2, MovieManager.MoveToMovieAtIndex(-1).movieIndex);
		// The index is left at 2, so shrinking to one movie makes CurrentMovie fall back to index
		// 0.
		Movies(1);
		Assert.Equal(0, MovieManager.CurrentMovie().movieIndex);
	}

	[Fact]
	public void AdvanceNextMovieDownloadFindsADownloadedMovieOrComesBack()
	{
		Movies(3);
		string path = ContentManager.GetFullAssetPath("/movies/m2.mp4");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// Only m2 is on disk, so the search from index 0 passes over 1 and stops at 2.
		File.WriteAllBytes(path, Png);
		Assert.Equal(2, MovieManager.AdvanceNextMovieDownload().movieIndex);
		File.Delete(path);
		// With no file on disk, the search from 1 goes all the way round and returns 1 itself.
		MovieManager.MoveToMovieAtIndex(1);
		Assert.Equal(1, MovieManager.AdvanceNextMovieDownload().movieIndex);
	}

	[Fact]
	public void TheCatalogKeepsDownloadTestAndComingSoonRowsAndPicksTheDevicesFile()
	{
		Catalog(Movie("alpha", "download"), Movie("beta", "test"), Movie("gamma", "coming-soon"), Movie("delta", "retired"));
		// The device model is set before the load so that every row picks its -android file.
		SystemInfo.deviceModel = "samsung SM-G920F";
		Engine.LoadScene("MainMenu");
		Do("tap Continue");
		Reach("MainMovieMenuScreen");
		MovieInfo[] movies = Enumerable.Range(0, MovieManager.MovieCount()).Select(MovieManager.MovieAtIndex).ToArray();
		// Only download, test and coming-soon rows stay, so delta is dropped. Titles are sorted
		// because their order is not checked, but the indexes must run 0 to 2.
		Assert.Equal(new[] { "alpha", "beta", "gamma" }, movies.Select(m => m.title).OrderBy(t => t));
		Assert.Equal("test", movies.Single(m => m.title == "beta").availability);
		Assert.All(movies, m => Assert.EndsWith("-android.mp4", m.movieServerPath));
		Assert.Equal(new[] { 0, 1, 2 }, movies.Select(m => m.movieIndex));
	}

	/// <summary>A touch that moves dx, dy pixels over the given frames.</summary>
	static void Stroke(float dx, float dy, int frames)
	{
		// Every stroke starts at (500, 900). The half-second wait at the end lets the carousel
		// settle before the next check.
		Vector2 start = new Vector2(500, 900);
		Input.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
		Host.Wait(frames * Host.FrameTime);
		Input.SetTouches(new Touch { position = start + new Vector2(dx, dy), phase = TouchPhase.Ended });
		Host.Wait(0.5f);
	}

	[Fact]
	public void OnlyQuickHorizontalStrokesSwipe()
	{
		Movies(3);
		Engine.LoadScene("MainMovieMenuScreen");
		Host.Frame();
		// From index 0, a 25-pixel leftward stroke in one frame swipes to 1.
		Stroke(-25, 0, 1);
		Assert.Equal(1, MovieManager.CurrentMovie().movieIndex);
		// A short slow stroke, a long stroke over 35 frames and a mostly vertical stroke must all
		// leave the index at 1.
		Stroke(-28, 0, 10);
		Stroke(-300, 0, 35);
		Stroke(10, 300, 1);
		Assert.Equal(1, MovieManager.CurrentMovie().movieIndex);
		// A 60-pixel rightward stroke over 25 frames still swipes, back to 0.
		Stroke(60, 0, 25);
		Assert.Equal(0, MovieManager.CurrentMovie().movieIndex);
	}

	[Fact]
	public void AGazeButtonIsFullAfterItsGazeTimeAndResets()
	{
		GazeButton button = null;
		Engine.Batch(() => button = Build.GazeBtn("Button", null, Vector3.zero, null));
		Host.Frame();
		button.StartGaze();
		// The gaze fills just after 3 seconds: not at 2.9 but by 3.1. The label is at size 44
		// while gazed, and the indicator grows to full width.
		Host.Wait(2.9f);
		Assert.False(button.IsFullGaze());
		Assert.Equal(44, button.titleLbl.fontSize);
		Host.Wait(0.2f);
		Assert.True(button.IsFullGaze());
		Assert.Equal(1f, button.gazeIndicator.transform.localScale.x);
		// ResetGaze empties the indicator and puts the label back at size 40.
		button.ResetGaze();
		Assert.False(button.IsFullGaze());
		Assert.Equal(0f, button.gazeIndicator.transform.localScale.x);
		Assert.Equal(40, button.titleLbl.fontSize);
	}

	[Fact]
	public void AnAnimatedGazeButtonFillsAfterItsLeadInAndAnimationThenRewinds()
	{
		GazeAnimButton button = null;
		Engine.Batch(() => button = Build.GazeAnimBtn("Button", null, Vector3.zero, null));
		UISpriteAnimationPlus anim = button.GetComponent<UISpriteAnimationPlus>();
		Host.Frame();
		button.StartGaze();
		// For the first 0.35 seconds only the lead-in bar fills, while the animation stays at its
		// start.
		Host.Wait(0.35f);
		Assert.Equal(0f, anim.playPercentage());
		Assert.Equal(1f, button.gazeSubLg.transform.localScale.x);
		// The button becomes full between 1.25 and 1.55 seconds in, showing the sprite named
		// Button_00029.
		Host.Wait(0.9f);
		Assert.False(button.IsFullGaze());
		Host.Wait(0.3f);
		Assert.True(button.IsFullGaze());
		Assert.Equal("Button_00029", button.GetComponent<UISprite>().spriteName);
		button.ResetGaze();
		// After a reset the animation runs backward, and 0.2 seconds later the button is no longer
		// full.
		Host.Wait(0.2f);
		Assert.False(button.IsFullGaze());
		Assert.False(anim.isForward);
	}

	[Fact]
	public void CreditsAreLaidOutDownwardAndScrollFromTheTopOnEachShow()
	{
		Engine.LoadScene("VRMainMenu");
		CreditsPanel credits = GameObject.FindObjectOfType<CreditsPanel>();
		// Only labels directly under the content are taken, inactive ones included through the
		// true argument, so nested labels do not shift the indexes.
		UILabel[] labels = credits.creditsContent.GetComponentsInChildren<UILabel>(true).Where(l => l.transform.parent == credits.creditsContent.transform).ToArray();
		// Labels run downward from -460, with the first two 140 apart and the twelfth at -1730.
		Assert.Equal(-460f, labels[0].transform.localPosition.y);
		Assert.Equal(-600f, labels[1].transform.localPosition.y);
		Assert.Equal(-1730f, labels[11].transform.localPosition.y);
		// The first label's child is sized from its text: the 14 characters of EFFECTS STUDIO
		// times 39.2 give 548.8, rounded to 549.
		Assert.Equal(Mathf.RoundToInt("EFFECTS STUDIO".Length * 39.2f), labels[0].transform.GetChild(0).GetComponent<UIWidget>().width);
		int top = credits.creditsContent.topAnchor.absolute;
		// After six seconds the top anchor has moved up as the credits scroll, and a second
		// OnAboutToShow puts it back where it started.
		credits.OnAboutToShow();
		Host.Wait(6);
		Assert.True(credits.creditsContent.topAnchor.absolute > top);
		credits.OnAboutToShow();
		Assert.Equal(top, credits.creditsContent.topAnchor.absolute);
	}
}
