/*
 * Slides menu panels on and off screen with iTween in response to UI callbacks and SendMessage
 * calls. Each click handler pairs a hide with a show. Each Show/Hide pair shifts its panel by
 * equal and opposite distances, so panels must be toggled alternately; calling Show twice moves
 * the panel twice.
 */
using UnityEngine;

public class MessageController : MonoBehaviour {
	
	public GameObject mainMenu;
	public GameObject options;
	public GameObject levelsList;
	public GameObject creditsList;
	public GameObject vehiclesList;
	public GameObject levelComplete;
	public GameObject inGameMenu;
	public GameObject levelInterface;
	
		
	public void ButtonClick() {
		print ("e");
	}
	
	public void playMainMenuClick() {
		HideMainMenu();
		ShowLevelsList();
	}
	public void optionsMainMenuClick() {
		HideMainMenu();
		ShowOptions();
	}
	public void backOptionsClick(){
		ShowMainMenu();
		HideOptions();
	}
	public void creditsMainMenuClick() {
		HideMainMenu();
		ShowCredits();
	}
	public void backCreditsClick(){
		ShowMainMenu();
		HideCredits();
	}
	
	public void levelButtonClick(int level) {
		HideLevelsList();
		ShowVehiclesList();
	}
	
	public void vehicleButtonClick(int vehicle) {
	}
	
	
	public void backSelectLevelsClick() {
		ShowMainMenu();
		HideLevelsList();
	}
	
	public void backVehicleLevelsClick() {
		ShowLevelsList();
		HideVehiclesList();
	}
	
	
	void ShowMainMenu() {
		// Moves the panel 15 units along x, relative to where it is, after 0.1 s with an expo
		// ease; HideMainMenu reverses this with -15.
		iTween.MoveBy(mainMenu,iTween.Hash("x", 15, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideMainMenu() {
		iTween.MoveBy(mainMenu,iTween.Hash("x", -15, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void ShowOptions() {
		iTween.MoveBy(options,iTween.Hash("x", 12, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideOptions() {
		iTween.MoveBy(options,iTween.Hash("x", -12, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	
	/// <summary>
	/// The levels, credits and vehicle lists slide in with -16 and out with +16, the opposite sign
	/// from the main menu.
	/// </summary>
	void ShowLevelsList() {
		iTween.MoveBy(levelsList,iTween.Hash("x", -16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideLevelsList() {
		iTween.MoveBy(levelsList,iTween.Hash("x", 16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void ShowCredits() {
		iTween.MoveBy(creditsList,iTween.Hash("x", -16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideCredits() {
		iTween.MoveBy(creditsList,iTween.Hash("x", 16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void ShowVehiclesList() {
		iTween.MoveBy(vehiclesList,iTween.Hash("x", -16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideVehiclesList() {
		iTween.MoveBy(vehiclesList,iTween.Hash("x", 16, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	public void PlayGame() {
	}
	
	public void MainMenuScene() {
		Application.LoadLevel("Main menu");
	}
	
	public void exitGame() {
		Application.Quit();
	}
	
	void ShowLevelComplete() {
		// The level-complete panel scales up to 1 instead of moving. HideLevelComplete does not
		// undo the scale; it moves the panel up by 5.
		iTween.ScaleTo(levelComplete,iTween.Hash("y", 1, "x", 1,  "easeType", "easeInOutExpo", "loopType", "none", "delay", .05));
	}
	void HideLevelComplete() {
		iTween.MoveBy(levelComplete,iTween.Hash("y", 5, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}

	//InGame Menu
	
	void ShowInGame() {
		// The in-game menu and the level interface are never shown together: showing one hides the
		// other.
		HideLevelInterface();
		iTween.MoveBy(inGameMenu,iTween.Hash("y", -9, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void HideInGame() {
		ShowLevelInterface();
		iTween.MoveBy(inGameMenu,iTween.Hash("y", 9, "easeType", "easeInOutExpo", "loopType", "none", "delay", .1));
	}
	
	void ShowLevelInterface() {
		levelInterface.SetActive(true);
	}
	
	void HideLevelInterface() {
		levelInterface.SetActive(false);
	}
	
	public void RestartLevel() {
		Application.LoadLevel(Application.loadedLevel);
	}
}
