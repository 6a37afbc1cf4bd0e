/*
 * Gives its object a GameButton at start. On mouse up the button shows the configured panel,
 * finding the PanelManager on each click.
 */
using UnityEngine;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;

public class PanelNavigationButton : MonoBehaviour 
{
	public IngamePanel IngamePanel;
	public bool Darkness;
	
	public void Start()
	{
		gameObject.AddComponent<GameButton>().MouseUp += () => Finder.FindObjectOfType<PanelManager>().ShowPanel(IngamePanel);
	}
}
