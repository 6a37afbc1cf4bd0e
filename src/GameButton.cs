/*
 * Relays UI press callbacks as MouseDown and MouseUp events and records the held state, but only
 * while the nearest TweenPanel above this button is displayed. Start must find that panel before
 * any press arrives.
 */
using System;
using System.Linq;
using Assets.Scripts.Helpers;
using UnityEngine;

public class GameButton : MonoBehaviour
{
    /// <summary>
    /// Empty default handlers let both events be raised without a null check.
    /// </summary>
    public event Action MouseDown = () => { };
    public event Action MouseUp = () => { };

    [HideInInspector] public bool Pressed = false;

    private TweenPanel _panel;

    public void Start()
    {
        var parent = transform.parent;
        for (var i = 0; _panel == null && i < 100; ++i)
        {
            _panel = parent.GetComponent<TweenPanel>();
            parent = parent.parent;
        }

        Contract.Assert(_panel != null, string.Empty);
    }

    public void OnPress(bool isDown)
    {
        if (!_panel.Displayed)
        {
            return;
        }

        Pressed = isDown;

        if (isDown)
        {
            MouseDown();
        }
        else
        {
            MouseUp();
        }
    }

    public UISprite Icon { get { return GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon"); } }
    public UISprite Background { get { return GetComponentsInChildren<UISprite>().Single(i => i.name == "Background"); } }
}
