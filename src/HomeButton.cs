/*
 * Marks an object with the HomeCommand it triggers, which defaults to None.
 */
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;
using Parse;

public class HomeButton : MonoBehaviour {

	public HomeCommand commandId = HomeCommand.None;
}
