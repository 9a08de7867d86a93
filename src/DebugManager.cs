/*
 * Provides a debug-only overlay that toggles scene layers and UI elements, switches silhouettes
 * and ads, adds coins, resets scores, and shows the Firebase token. In non-debug builds Awake
 * deactivates the GameObject first, so nothing else here runs. Update hides the overlay canvas
 * during a game or while the inventory is open, and shows it when the start menu is active.
 * Silhouettes are turned off by setting SilhouettesManager.simultaneousSilhouettes to 0 and turned
 * back on with the value captured in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EasyMobile;
using DarkTonic.MasterAudio;

public class DebugManager : MonoBehaviour
{
	public static DebugManager instance = null;

	public GameObject buildings;
	public GameObject buildingsFelt; // through public methods, will also enable - disable buildings who have a particular flavour of building
	public GameObject buildingsFences; // through public methods, will also enable - disable buildings who have a particular flavour of building
	public GameObject trees;
	public GameObject roadSides;
	public GameObject npcs;
	public GameObject background;
	public GameObject clouds;
	public GameObject birds;
	public GameObject road;
	public GameObject grass;
	public GameObject tipe;
	public GameObject sun;
	public GameObject dailyScore;
	public GameObject highestScore;
	public GameObject dailyHighestText;
	public GameObject multiplier;
	public GameObject fxMultiplier;
	public GameObject currentScoreText;
	public Canvas StartMenuCanvas;
	public Canvas InventoryCanvas;
	/// <summary>
	/// Update toggles this Canvas component rather than the GameObject, so Update keeps running
	/// while the overlay is hidden.
	/// </summary>
	private Canvas myCanvas;
	public InputField fbTokenIDText;

	public SilhouettesManager silhouettesManager;
	/// <summary>
	/// Acts as the "on" value for silhouettes. It must be captured before any switch sets the count
	/// to 0.
	/// </summary>
	private int defaultSimultaneousSilhouettes;

	void Awake ()
	{
		// if this is not a debug build, deactivate the manager and all its children
		if (!Debug.isDebugBuild) {
			gameObject.SetActive (false);
			// Returning here also skips the singleton setup, so instance stays null in release
			// builds.
			return;
		}

		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
			
		myCanvas = GetComponent<Canvas> ();

		// Reading this after a switch had run would store 0 as the default, and silhouettes could
		// never be restored.
		defaultSimultaneousSilhouettes = silhouettesManager.simultaneousSilhouettes;

		// Starts the token display loop, which keeps running for as long as this object is active.
		StartCoroutine (DisplayFirebaseTokenID ());
	}

	void Update ()
	{
		// The game running or the inventory being open takes priority over the start menu. If none
		// of the three holds, the canvas keeps whatever state it had.
		if (GameController.instance.isStarted || InventoryCanvas.gameObject.activeSelf) {
			myCanvas.enabled = false;
			return;
		}
		if (StartMenuCanvas.gameObject.activeSelf) {
			myCanvas.enabled = true;
			return;
		}
	}

	// background and noncollidable scene objects
	public void SwitchAll (bool on)
	{
		buildings.gameObject.SetActive (on);
		buildingsFelt.gameObject.SetActive (on);
		buildingsFences.gameObject.SetActive (on);
		trees.gameObject.SetActive (on);
		roadSides.gameObject.SetActive (on);
		npcs.gameObject.SetActive (on);
		background.gameObject.SetActive (on);
		clouds.gameObject.SetActive (on);
		birds.gameObject.SetActive (on);
		road.gameObject.SetActive (on);
		grass.gameObject.SetActive (on);
		tipe.gameObject.SetActive (on);
		sun.gameObject.SetActive (on);
		dailyScore.gameObject.SetActive (on);
		highestScore.gameObject.SetActive (on);
		dailyHighestText.gameObject.SetActive (on);
		multiplier.gameObject.SetActive (on);
		fxMultiplier.gameObject.SetActive (on);
		currentScoreText.gameObject.SetActive (on);

		// Keeps silhouettes in step with the other objects, so SwitchAll(false) removes them as
		// well.
		if (on) {
			silhouettesManager.simultaneousSilhouettes = defaultSimultaneousSilhouettes;
		} else {
			silhouettesManager.simultaneousSilhouettes = 0;
		}
	}

	public void SwitchBuildings ()
	{
		// Each of the three objects flips independently, so if they start out of step they stay
		// out of step.
		buildings.gameObject.SetActive (!buildings.gameObject.activeSelf);
		buildingsFelt.gameObject.SetActive (!buildingsFelt.gameObject.activeSelf);
		buildingsFences.gameObject.SetActive (!buildingsFences.gameObject.activeSelf);
	}

	public void SwitchTrees ()
	{
		trees.gameObject.SetActive (!trees.gameObject.activeSelf);
	}

	public void SwitchRoadSides ()
	{
		roadSides.gameObject.SetActive (!roadSides.gameObject.activeSelf);
	}

	public void SwitchNPCs ()
	{
		npcs.gameObject.SetActive (!npcs.gameObject.activeSelf);
	}

	public void SwitchBackground ()
	{
		background.gameObject.SetActive (!background.gameObject.activeSelf);
	}

	public void SwitchClouds ()
	{
		clouds.gameObject.SetActive (!clouds.gameObject.activeSelf);
	}

	public void SwitchBirds ()
	{
		birds.gameObject.SetActive (!birds.gameObject.activeSelf);
	}

	public void SwitchRoad ()
	{
		road.gameObject.SetActive (!road.gameObject.activeSelf);
	}

	public void SwitchGrass ()
	{
		grass.gameObject.SetActive (!grass.gameObject.activeSelf);
	}

	public void SwitchTipe ()
	{
		tipe.gameObject.SetActive (!tipe.gameObject.activeSelf);
	}

	public void SwitchSun ()
	{
		sun.gameObject.SetActive (!sun.gameObject.activeSelf);
	}

	// UI
	public void SwitchDailyScore ()
	{
		dailyScore.gameObject.SetActive (!dailyScore.gameObject.activeSelf);
	}

	public void SwitchHighestScore ()
	{
		highestScore.gameObject.SetActive (!highestScore.gameObject.activeSelf);
	}

	public void SwitchDailyHighestText ()
	{
		dailyHighestText.gameObject.SetActive (!dailyHighestText.gameObject.activeSelf);
	}

	public void SwitchMultiplier ()
	{
		multiplier.gameObject.SetActive (!multiplier.gameObject.activeSelf);
	}

	public void SwitchFxMultiplier ()
	{
		fxMultiplier.gameObject.SetActive (!fxMultiplier.gameObject.activeSelf);
	}

	public void SwitchCurrentScoreText ()
	{
		currentScoreText.gameObject.SetActive (!currentScoreText.gameObject.activeSelf);
	}

	public void SwitchAds ()
	{
		// Which AdsManager call is made depends on its current noAds flag.
		if (AdsManager.instance.noAds) {
			AdsManager.instance.DEBUG_ReactivateAds ();	
		} else {
			AdsManager.instance.RemoveAds ();
		}
	}

	public void Add10000Coins ()
	{
		PlayerInventory.instance.AddCoins (10000);
	}

	public void SwitchSilhouettes ()
	{
		// Any count other than the default, including one changed elsewhere, is reset to the
		// default rather than to 0.
		if (silhouettesManager.simultaneousSilhouettes == defaultSimultaneousSilhouettes) {
			silhouettesManager.simultaneousSilhouettes = 0;
		} else {
			silhouettesManager.simultaneousSilhouettes = defaultSimultaneousSilhouettes;
		}
	}

	public void ResetDailyScore ()
	{
		GameController.instance.DEBUG_ResetDailyScore ();
	}

	public void ResetHighestScore ()
	{
		GameController.instance.DEBUG_ResetHighestScore ();
	}

	public IEnumerator DisplayFirebaseTokenID ()
	{
		// Yields one frame per check until AnalyticsManager exists and its token is non-empty.
		while (AnalyticsManager.instance == null || AnalyticsManager.instance.fbTokenID == null || AnalyticsManager.instance.fbTokenID == string.Empty) {
			yield return null;
		}

		string tokenID = AnalyticsManager.instance.fbTokenID;
		// The field is filled once. Later token changes only reach the log below.
		fbTokenIDText.text = tokenID;

		float countdown = 60f;

		// Every 60 seconds of scaled time, this logs the current token. While Time.timeScale is 0,
		// the countdown stalls.
		while (true) {
			while (countdown > 0) {
				countdown -= Time.deltaTime;
				yield return null;
			}

			Debug.Log (AnalyticsManager.instance.fbTokenID);
			countdown = 60f;
		}
	}
}
