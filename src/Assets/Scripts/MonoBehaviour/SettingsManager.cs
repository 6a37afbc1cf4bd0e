/*
 * Drives the settings panel: each button steps one profile setting to its next value, saves the
 * profile, applies the value, and redraws every button label through UpdateButtons. Resetting
 * scores goes through the shared confirm panel. Its Yes and No handlers are wired again on each
 * request. Yes clears progress and highscores, then returns to settings.
 */
using System;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.MonoBehaviour
{
	public class SettingsManager : Engine
	{
		public GameButton ExitSettingsButton;
		public GameButton ResetButton;
		public GameButton PerformanceButton;
		public GameButton BrightnessButton;
		public GameButton VolumeEffectsButton;
		public GameButton VolumeMusicButton;
		

		public void Start()
		{
			ResetButton.MouseUp += TryResetScores;
			PerformanceButton.MouseUp += ChangePerformance;
			VolumeEffectsButton.MouseUp += VolumeEffects;
			VolumeMusicButton.MouseUp += VolumeMusic;
			ExitSettingsButton.MouseUp += PanelManager.GoBack;
			BrightnessButton.MouseUp += ChangeBrightness;
		}

		/// <summary>
		/// PanelManager also calls this when settings are shown. It reads only the profile and game
		/// state, so it can run at any time. Volume and brightness labels show 25 times the enum's
		/// integer value, so a value of 3 reads 75.
		/// </summary>
		public void UpdateButtons()
		{
			// Reset can only be clicked while the game is Ready, never during a paused run.
			ResetButton.GetComponent<UIButton>().isEnabled = Game.State == GameState.Ready;
			VolumeEffectsButton.GetComponentInChildren<UILabel>().SetLocalizedText(string.Format("%effects%{0}{1}%", Environment.NewLine, 25 * (int)Profile.VolumeEffects));
			// The icon dims to alpha 40 of 255 when effects are at Volume0, and is fully opaque
			// otherwise.
			VolumeEffectsButton.GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon").color = Profile.VolumeEffects == Enums.Volume.Volume0 ? ColorHelper.GetColor(255, 255, 255, 40) : ColorHelper.GetColor(255, 255, 255, 255);
			VolumeMusicButton.GetComponentInChildren<UILabel>().SetLocalizedText(string.Format("%music%{0}{1}%", Environment.NewLine, 25 * (int)Profile.VolumeMusic));
			VolumeMusicButton.GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon").color = Profile.VolumeMusic == Enums.Volume.Volume0 ? ColorHelper.GetColor(255, 255, 255, 40) : ColorHelper.GetColor(255, 255, 255, 255);
			// The quality name is lower-cased and wrapped in percent signs as a localization key
			// of its own.
			PerformanceButton.GetComponentInChildren<UILabel>().SetLocalizedText(string.Format("%{0}%{1}%physx%", Profile.PhysXQuality.ToString().ToLower(), Environment.NewLine));
			BrightnessButton.GetComponentInChildren<UILabel>().SetLocalizedText(string.Format("%brightness%{0}{1}%", Environment.NewLine, 25 * (int)Profile.Brightness));
		}

		public void ResetScoresConfirm()
		{
			Profile.Progress = 0;
			Profile.Highscores.Clear();
			Profile.Save();
			InterfaceManager.RefreshLevelPanel();
			PanelManager.ShowPanel(IngamePanel.Settings);
		}

		private void ChangePerformance()
		{
			// Wraps past High back to Low. The next value is made by adding one, so this relies on
			// the enum's values being consecutive integers.
			if ((int)Profile.PhysXQuality + 1 > (int)PhysXQuality.High)
			{
				Profile.PhysXQuality = PhysXQuality.Low;
			}
			else
			{
				Profile.PhysXQuality = (PhysXQuality)((int)Profile.PhysXQuality + 1);
			}
			Profile.Save();
			SetPerformance(Profile.PhysXQuality);
			UpdateButtons();
		}

		private void ChangeBrightness()
		{
			if ((int)Profile.Brightness + 1 > (int)Brightness.Brightness100)
			{
				Profile.Brightness = Brightness.Brightness0;
			}
			else
			{
				Profile.Brightness = (Brightness)((int)Profile.Brightness + 1);
			}
			Profile.Save();
			SetBrightness(Profile.Brightness);
			UpdateButtons();
		}

		private void TryResetScores()
		{
			PanelManager.ShowPanel(IngamePanel.Confirm);
			// UnsubscribeConfirmPanel runs before the two handlers are attached, so whatever it
			// removes cannot include them.
			InterfaceManager.UnsubscribeConfirmPanel();
			InterfaceManager.NoButton.MouseDown += InterfaceManager.ShowSettings;
			InterfaceManager.YesButton.MouseDown += ResetScoresConfirm;
			InterfaceManager.ConfirmMessage.SetLocalizedText("%reset?%");
		}

		private void VolumeEffects()
		{
			// Wraps by equality with Volume100 rather than by range, stepping one enum value at a
			// time.
			if (Profile.VolumeEffects == Enums.Volume.Volume100)
			{
				Profile.VolumeEffects = Enums.Volume.Volume0;
			}
			else
			{
				Profile.VolumeEffects = (Enums.Volume)((int)Profile.VolumeEffects + 1);
			}
			Profile.Save();
			// The profile is saved before the player's volume changes, so the stored value and the
			// live one match after each click.
			AudioPlayer.VolumeEffects = Profile.VolumeEffects;
			UpdateButtons();
		}
		
		private void VolumeMusic()
		{
			if (Profile.VolumeMusic == Enums.Volume.Volume100)
			{
				Profile.VolumeMusic = Enums.Volume.Volume0;
			}
			else
			{
				Profile.VolumeMusic = (Enums.Volume)((int)Profile.VolumeMusic + 1);
			}
			Profile.Save();
			AudioPlayer.VolumeMusic = Profile.VolumeMusic;
			UpdateButtons();
		}

	}
}
