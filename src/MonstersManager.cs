/*
 * Shows a short random string in one of four tweened panels, after hiding all of them. The panel
 * comes from the horizontal pair, the vertical pair or both. The characters come from the full set
 * or from the happy or sad subsets.
 */
using System.Collections.Generic;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class MonstersManager : Engine
{
	public TweenPanel[] Panels;
	
	private static readonly char[] Monsters = "abcdefghijklmnopqrstuvwxyz1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
	private static readonly char[] HappyMonsters = "cdefijmpqs266CDEFIJMPQS".ToCharArray();
	private static readonly char[] SadMonsters = "bmnortuvx1389BMNORTUVX".ToCharArray();

	public void Start()
	{
		HideMonsters();
	}

	public void ShowRandomMonstersHorizontal()
	{
		ShowRandomMonsters(true, false, Monsters);
	}

	public void ShowRandomMonstersVertical()
	{
		ShowRandomMonsters(false, true, Monsters);
	}

	public void ShowHappyMonstersVertical()
	{
		ShowRandomMonsters(false, true, HappyMonsters);
	}

	public void ShowSadMonstersVertical()
	{
		ShowRandomMonsters(false, true, SadMonsters);
	}

	public void HideMonsters()
	{
		foreach (var panel in Panels) panel.Hide();
	}

	private void ShowRandomMonsters(bool horizontal, bool vertical, IList<char> chars)
	{
		// At least one direction must be requested, or panelList would be empty.
		Contract.Assert(horizontal | vertical, string.Empty);

		HideMonsters();

		var random = new CryptoRandom();
		var panelList = new List<TweenPanel>();
		
		if (horizontal)
		{
			// Panels 0 and 1 are the horizontal pair and 2 and 3 the vertical pair, so Panels
			// needs at least four entries.
			panelList.Add(Panels[0]);
			panelList.Add(Panels[1]);
		}

		if (vertical)
		{
			panelList.Add(Panels[2]);
			panelList.Add(Panels[3]);
		}

		var panel = panelList[random.Next(0, panelList.Count)];
		var length = random.Next(1, 4);
		var result = string.Empty;
		var offsets = new[] { -180, -80, 80, 180 };
		var position = offsets[random.Next(offsets.Length)];
		// The label sits 42 units in from the panel's side and moves along that side by the chosen
		// offset. A Top panel with offset 80 gives (80, -42).
		var xy = panel.PanelTweenPosition == PanelTweenPosition.Left ? new Vector2(42, position)
				: panel.PanelTweenPosition == PanelTweenPosition.Right ? new Vector2(-42, position)
				: panel.PanelTweenPosition == PanelTweenPosition.Top ? new Vector2(position, -42)
				: new Vector2(position, 42);

		for (var i = 0; i < length; ++i)
		{
			// Characters are drawn independently, so they may repeat.
			result += chars[random.Next(chars.Count)];
		}

		var label = panel.GetComponentInChildren<UILabel>();
		label.SetLocalizedText(result);
		label.transform.localPosition = xy;
		panel.Show();
	}


}
