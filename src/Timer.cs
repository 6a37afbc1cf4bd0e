/*
 * Shows the remaining game time as a sprite bar whose x scale shrinks with the time left, and
 * whose colour goes green, yellow, then red. Below a quarter of the timeout, a TweenRepeat
 * alternates the sprite between white and red through a chain of coroutines. Time bonuses push the
 * time left back up, but never above the full timeout. Start must run before Reset, because Reset
 * restores the stored scale and colour.
 */
using UnityEngine;
using System;

using System.Collections;
using Assets.Scripts.Enums;

public class Timer : Engine {

    public UISprite TimerSprite;

    public TweenRepeat TweenRepeat;

    private Vector3 _scale;

    private Color _color;

    private float _timeBonus;

    public event Action TimeLeftEvent = delegate() {};

    public void Start() {
        // Keep the starting scale and colour. The bar's width and every reset are measured against
        // them.
        _scale = TimerSprite.transform.localScale;
        _color = TimerSprite.color;
        Reset();
    }

    public void Reset() {
        TimerSprite.transform.localScale = _scale;
        TweenRepeat.StopTweenRepeat();
        // Fades back to the stored colour over two flash delays.
        TweenColor.Begin(TimerSprite.gameObject, 2 * TweenRepeat.Delay, _color);
        _timeBonus = 0;
    }

    public void Update() {
        if (Game.State != GameState.Running || Game.Timeout < 0) {
            return;
        }
        // The clock runs from Game.GameData.StartTime, so calling TimeLeft again later in the
        // frame would give a slightly different value.
        var timeLeft = TimeLeft;
        var scale = TimerSprite.transform.localScale;
        // With a Timeout of 60, the bar is green above 30 seconds, yellow above 15, and red
        // otherwise.
        var color = timeLeft > Game.Timeout / 2 ? Color.green : (timeLeft > Game.Timeout / 4 ? Color.yellow : Color.red);
        
        if (timeLeft < 0) {
            scale.x = 0;
            // Fires on every frame while the game is Running and the time is below zero.
            TimeLeftEvent();
        } else {
            // With a full width of 200, 15 seconds left and a Timeout of 60, the width is 200 * 15
            // / 60 = 50.
            scale.x = _scale.x * timeLeft / Game.Timeout;
        }
        
        TimerSprite.transform.localScale = scale;
        // The Enabled check starts the white-red flash only once, rather than a new chain on each
        // frame.
        if (!TweenRepeat.Enabled && timeLeft < Game.Timeout / 4) {
            TweenRepeat.A = () => TweenColor.Begin(TimerSprite.gameObject, TweenRepeat.Delay, Color.white);
            TweenRepeat.B = () => TweenColor.Begin(TimerSprite.gameObject, TweenRepeat.Delay, Color.red);
            TweenRepeat.StartTweenRepeat();
        } else {
            // A time bonus that lifts the time back over a quarter ends the flash.
            if (TweenRepeat.Enabled && timeLeft >= Game.Timeout / 4) TweenRepeat.StopTweenRepeat();
            TimerSprite.color = color;
        }
    }

    public void AddTimeBonus(float bonus) {
        _timeBonus += bonus;
        // Clamp: with a Timeout of 60, 55 seconds left and a bonus of 10, the bonus is cut by 5,
        // so exactly 60 seconds remain.
        if (TimeLeft > Game.Timeout) {
            _timeBonus -= TimeLeft - Game.Timeout;
        }
    }

    public float TimeLeft {
        get {
            var realTime = Time.time - Game.GameData.StartTime;
            return Game.Timeout - realTime + _timeBonus;
        }
    }

    public void ForceTimeLeftEvent() {
        TimeLeftEvent();
    }

}


/// <summary>
/// Calls A and B in turn, waiting Delay before each call, until it is stopped.
/// </summary>
public class TweenRepeat : MonoBehaviour {
    public Action A;
    public Action B;
    public bool Enabled;
    public float Delay = 0.25f;


    public void StartTweenRepeat() {
        StartCoroutine(Repeats(A, B));
        // The first step waits Delay before it checks Enabled, so setting the flag after
        // StartCoroutine still comes in time.
        Enabled = true;
    }
    public void StopTweenRepeat() {
        Enabled = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// Each step waits Delay, runs one action, then schedules the other one. StopTweenRepeat ends
    /// the chain at once, so a flash started again runs one chain only.
    /// </summary>
    IEnumerator Repeats(Action a, Action b) {
        yield return new WaitForSeconds(Delay);
        if (Enabled) {
            a();
            StartCoroutine(Repeats(b, a));
        }
    }
}
