/*
 * Switches the game's UI panels. ShowPanel picks the panels and background darkness for a screen,
 * hides every other displayed panel and shows the chosen ones. It then sets the monster panels
 * and, for settings, refreshes the settings buttons. GoBack, also bound to Escape, maps the
 * displayed panel and game state to the previous screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;

public class PanelManager : Engine
{
	public TweenPanel SplashPanel;
	public TweenPanel StartPanel;
	public TweenPanel SettingsPanel;
	public TweenPanel LevelPanel;
	public TweenPanel GamePanel;
	public TweenPanel PausePanel;
	public TweenPanel ScorePanel;
	public TweenPanel ConfirmPanel;
	public TweenPanel WaterflamePanel;

	public UnityEngine.GameObject Darkness;

	public void Start()
	{
		SwitchDarkness(true);
	}

	public void Update() 
	{
		// Escape acts as a back button on every screen.
		if (!InputHelper.EscapeKeyUp) return;
		GoBack();
	}

	public void ShowPanel(IngamePanel panel)
	{
		ShowPanel(false, panel);
	}

	public void ShowPanelImmediately(IngamePanel panel)
	{
		ShowPanel(true, panel);
	}

	public void HidePanels()
	{
		HidePanels(false, Panels);
	}

	public void GoBack()
	{
		// Checks run in this order, so the first displayed panel below decides where back leads.
		if (LevelPanel.Displayed)
		{
			ShowPanel(IngamePanel.Start);
		}
		else if (ConfirmPanel.Displayed)
		{
			// Only Ready and Paused are handled; in any other state the confirm panel stays as it
			// is.
			switch (Game.State)
			{
				case GameState.Ready:
					InterfaceManager.ShowSettings();
					break;
				case GameState.Paused:
					InterfaceManager.PauseGame();
					break;
			}
		}
		else if (SettingsPanel.Displayed)
		{
			switch (Game.State)
			{
				case GameState.Ready:
					ShowPanel(IngamePanel.Start);
					break;
				case GameState.Paused:
					InterfaceManager.PauseGame();
					break;
			}
		}
		else if (Game.State == GameState.Running && !PausePanel.Displayed) InterfaceManager.PauseGame();
		else if (Game.State == GameState.Paused)
		{
			if (PausePanel.Displayed) InterfaceManager.ResumeGame();
			else if (ScorePanel.Displayed) ShowPanel(IngamePanel.Pause);
		}
	}

	private IEnumerable<TweenPanel> Panels
	{
		get
		{
			// Builds a new array on each read, listing every panel that HidePanels may hide.
			return new []
			{
				SplashPanel,
				StartPanel,
				SettingsPanel,
				ConfirmPanel,
				LevelPanel,
				GamePanel,
				PausePanel,
				ScorePanel,
				WaterflamePanel
			};
		}
	}

	private void ShowPanel(bool immediately, IngamePanel panel)
	{
		var panelList = new List<TweenPanel>();

		switch (panel)
		{
			case IngamePanel.Splash:
				SwitchDarkness(true);
				panelList.Add(SplashPanel);
				break;
			case IngamePanel.Start :
				SwitchDarkness(true);
				panelList.Add(StartPanel);
				break;
			case IngamePanel.Settings:
				SwitchDarkness(true);
				panelList.Add(SettingsPanel);
				// Settings shows a second panel alongside it, so both are kept out of the hide
				// set.
				panelList.Add(WaterflamePanel);
				break;
			case IngamePanel.Levels :
				SwitchDarkness(true);
				panelList.Add(LevelPanel);
				break;
			case IngamePanel.Game :
				SwitchDarkness(false);
				panelList.Add(GamePanel);
				break;
			case IngamePanel.Pause :
				SwitchDarkness(true);
				panelList.Add(PausePanel);
				break;
			case IngamePanel.Score :
				SwitchDarkness(false);
				panelList.Add(ScorePanel);
				break;
			case IngamePanel.Confirm :
				SwitchDarkness(true);
				panelList.Add(ConfirmPanel);
				break;
			// Every value without a case here throws.
			default:
				throw new Exception();
		}

		var hidePanels = Panels.Except(panelList);
		HidePanels(immediately, hidePanels);
		foreach (var p in panelList)
		{
			p.gameObject.SetActive(true);
			p.Show(immediately ? 0 : p.DefaultTimeout);
			// Each label's current text is passed back through SetLocalizedText on every show.
			p.GetComponentsInChildren<UILabel>().ToList().ForEach(i => i.SetLocalizedText(i.text));
		}

		// Monsters
		switch (panel)
		{
			case IngamePanel.Start:
			case IngamePanel.Pause:
				MonstersManager.ShowRandomMonstersVertical();
				break;
			case IngamePanel.Settings:
			case IngamePanel.Levels:
				MonstersManager.ShowRandomMonstersHorizontal();
				break;
			default:
				MonstersManager.HideMonsters();
				break;
		}

		if (panel == IngamePanel.Settings)
		{
			SettingsManager.UpdateButtons();
		}
	}

	private static void HidePanels(bool immediately, IEnumerable<TweenPanel> panels)
	{
		// Only panels currently displayed are hidden.
		foreach (var panel in panels.Where(i => i.Displayed))
		{
			panel.Hide(immediately ? 0 : panel.DefaultTimeout);
			TaskScheduler.CreateTask(() =>
			{
				// Deactivation waits for the fade and is skipped if the panel was shown again in
				// the meantime.
				if (!panel.Displayed) panel.gameObject.SetActive(false);
			}, immediately ? 0 : panel.DefaultTimeout);
		}
	}

	private void SwitchDarkness(bool darkness)
	{
		// Darkness fades over 0.2 seconds either to alpha 220/255, about 0.86, or to fully clear.
		TweenAlpha.Begin(Darkness, 0.2f, darkness ? (220f/255f) : 0);
	}
}
