using Assets.Scripts;
using Assets.Scripts.Enums;
using UnityEngine;

/// <summary>
/// A panel that slides out to the side named by PanelTweenPosition while it fades, and slides
/// back in. It counts as displayed from the start, and from Hide until the next Show it does not.
/// </summary>
public class TweenPanel : MonoBehaviour
{
	public PanelTweenPosition PanelTweenPosition;
	public float DefaultTimeout = 0.4f;

	private bool _hidden;
	private bool _placed;
	private Vector3 _shownPosition;

	public bool Displayed
	{
		get { return !_hidden; }
	}

	public void Show()
	{
		Show(DefaultTimeout);
	}

	public void Show(float seconds)
	{
		Move(false, seconds);
	}

	public void Hide()
	{
		Hide(DefaultTimeout);
	}

	public void Hide(float seconds)
	{
		Move(true, seconds);
	}

	/// <summary>
	/// The shown position is the one the panel has before it first moves; hidden, it lies one
	/// interface height away to its side.
	/// </summary>
	private void Move(bool hide, float seconds)
	{
		if (!_placed) _shownPosition = transform.localPosition;
		_placed = true;
		_hidden = hide;

		var distance = hide ? Settings.ManualNguiHeight : 0;
		var offset = PanelTweenPosition == PanelTweenPosition.Left ? new Vector3(-distance, 0)
			: PanelTweenPosition == PanelTweenPosition.Right ? new Vector3(distance, 0)
			: PanelTweenPosition == PanelTweenPosition.Top ? new Vector3(0, distance)
			: new Vector3(0, -distance);

		TweenPosition.Begin(gameObject, seconds, _shownPosition + offset);
		TweenAlpha.Begin(gameObject, seconds, hide ? 0 : 1);
	}
}
