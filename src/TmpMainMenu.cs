/*
 * Switches between a main menu and a HUD so only one is active, starting on the HUD. Hiding the
 * menu also clears the visible decoration.
 */
using UnityEngine;
using AquariumEngine;

public class TmpMainMenu : MonoBehaviour 
{
	public GameObject mainMenu;
	public GameObject hudMenu; 

	void Awake()
	{
		this.HideMainMenu();
	}

	public void ShowMainMenu()
	{
		this.mainMenu.SetActive(true);
		this.hudMenu.SetActive(false);
	}

	public void HideMainMenu()
	{
		this.mainMenu.SetActive(false);
		this.hudMenu.SetActive(true);
		UICamera.SetVisibleDecoration(null);
	}
}
