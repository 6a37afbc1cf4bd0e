/*
 * Drains health and mana while the level extension is active. Activation refills both bars, and
 * each fixed step takes 0.125 from each. When either drops below zero, the timer is forced to its
 * time-left event and the level is deactivated. Bar widths tween to twice the health and four
 * times the mana, so full bars of 128 and 64 are both 256 wide.
 */
using Assets.Scripts.Helpers;
using UnityEngine;

public class HealthMana : Default
{
	public TweenPanel HealthPanel;
	public TweenPanel ManaPanel;
	public UISprite HealthSprite;
	public UISprite ManaSprite;
	public float Health = 0f;
	public float Mana = 0f;
	private bool _play;

	public new void Start()
	{
		base.Start();
		HealthPanel.Hide(0f);
		ManaPanel.Hide(0f);
	}

	public void FixedUpdate()
	{
		if (!_play) return;
		// Starting from 64, mana drops below zero after 513 steps, ahead of health unless
		// something raises it.
		Health -= 0.125f;
		Mana -= 0.125f;

		if (Health < 0 || Mana < 0)
		{
			Finder.FindObjectOfType<Timer>().ForceTimeLeftEvent();
			Active = _play = false;
		}

		Health = Mathf.Max(Mathf.Min(Health, 128), 0.1f);
		Mana = Mathf.Max(Mathf.Min(Mana, 64), 0.1f);

		UpdateSprites();
	}

	public override void ActivateExtension(bool activate)
	{
		base.ActivateExtension(activate);

		if (activate)
		{
			base.ActivateExtension(true);
			HealthPanel.Show();
			ManaPanel.Show();
			Health = 128;
			Mana = 64;
			UpdateSprites(0);
			_play = true;
		}
		else
		{
			HealthPanel.Hide();
			ManaPanel.Hide();
		}
	}

	public void UpdateSprites(float delay = 0.4f)
	{
		TweenScale.Begin(HealthSprite.gameObject, delay, new Vector3(2 * Health, HealthSprite.transform.localScale.y, HealthSprite.transform.localScale.z));
		TweenScale.Begin(ManaSprite.gameObject, delay, new Vector3(4 * Mana, ManaSprite.transform.localScale.y, ManaSprite.transform.localScale.z));
	}

}
