/*
 * Runs one round of a bubble-popping game. StartGame activates a level, resets GameData and
 * schedules bubbles to drop into the frame. Update turns taps or clicks into bursts, and
 * FixedUpdate moves, clamps and removes bubbles while the state is Running. A tap is resolved to a
 * bubble, grown into a same-type group by GetBurstPool, scored by GetActionScoreData and handed to
 * DestroyBubbles, which plays a sound, pushes the remaining bubbles, disposes the group with a
 * stagger and requests as many new bubbles. Every live bubble sits in the static Pool, which all
 * these steps read and change, and the round ends through CompleteGame, which records progress and
 * scores in Profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.DataStructures;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Game : Engine
{
    public Transform FrameTransform;
    public Transform BubblesTransform;
    public GameData GameData;
    /// <summary>
    /// Shared list of bubbles still in play; a bubble leaves it as soon as it is taken into a burst
    /// group, so the group is out of Pool before it is scored.
    /// </summary>
    public readonly static List<Bubble> Pool = new List<Bubble>();
    public LevelBase ActiveLevel;
    /// <summary>
    /// Unused drop slots for new bubbles; GetBubbleDropPosition draws from it without replacement
    /// and rebuilds it once it is empty.
    /// </summary>
    private List<Vector2> _bubbleDropPositions;
    private readonly CryptoRandom _random;

    private Frame Frame
    {
        // Built anew on every read from the frame transform: one corner is its local position and
        // the opposite corner is that position plus its scale, so moving or scaling the transform
        // changes the play area at once.
        get { return new Frame(FrameTransform.localPosition, FrameTransform.localPosition + FrameTransform.localScale); }
    }

    public Game()
    {
        _bubbleDropPositions = new List<Vector2>();
        _random = new CryptoRandom();
        GameData = new GameData();
    }

    public GameState State
    {
        // State lives in GameData, so replacing GameData in StartGame also sets the state.
        get { return GameData.State; }
        set { GameData.State = value; }
    }

    public float Timeout
    {
        // Reads ActiveLevel, so a level has to be activated first.
        get { return ActiveLevel.Timeout; }
    }

    #region MainScripts

    public void Start()
    {
        try
        {
            Time.timeScale = 1;
            CameraHelper.SetOrthographicCamera(Frame);
            Levels.ForEach(i => i.QuickHide());
            // Timer expiry ends the round; CompleteGame ignores the call unless a round is
            // running.
            Timer.TimeLeftEvent += CompleteGame;
        }
        catch (Exception ex)
        {
            Contract.Hang(ex);
        }
    }

    public void Update()
    {
        try
        {
            #region Input

            HandleInput();

            #endregion
        }
        catch (Exception ex)
        {
            Contract.Hang(ex);
        }
    }

    public void FixedUpdate()
    {
        try
        {
            // Water, clamping and fallen-bubble removal only run during a round.
            if (GameData.State != GameState.Running)
                return;

            #region Water

            if (ActiveLevel.Id == LevelId.Water && GameData.State == GameState.Running)
                WaterSimulator.SimulateWater(Pool, Frame);

            #endregion

            // Clamping runs before the fallen check, so a bubble is only destroyed if its clamped
            // y is still below -4.
            ReturnOuterBubbles();
            DestroyFallenBubbles();
        }
        catch (Exception ex)
        {
            Contract.Hang(ex);
        }
    }

    #endregion

    #region Control

    public void StartGame(LevelId id)
    {
        // The level must be active before GameData is built, because ShowTarget compares the
        // profile's progress with this level's.
        ActivateLevel(id, false);
        GameData = new GameData
        {
            State = GameState.Running,
            StartTime = Time.time,
            ShowTarget = Profile.Progress >= ActiveLevel.Progress
        };
        Timer.Reset();
        // The first fill asks for BubblesPerformanceLimit bubbles; CreateBubbles caps this at what
        // the level still allows, and later refills replace each destroyed bubble one for one.
        CreateBubbles(ActiveLevel.BubblesPerformanceLimit);
        InterfaceManager.UpdateScore();
        InterfaceManager.UpdateTargetScore();
        MonstersManager.HideMonsters();

        var message = string.Empty;
        switch (ActiveLevel.Id)
        {
            case LevelId.Jaws:
                message = "%jaws%";
                break;
            case LevelId.Saw:
                message = "%saw%";
                break;
            case LevelId.Explosive:
                message = "%explosive%";
                break;
            case LevelId.Monkey:
                message = "%monkey%";
                break;
            case LevelId.CrystalRush:
                message = "%crystalrush%";
                break;
            case LevelId.Hard:
                message = "%hard%";
                break;
            case LevelId.SkullCrusher:
                message = "%skullcrusher%";
                break;
            default:
                // Levels without their own token show the time limit, e.g. Timeout 60 gives the
                // %youhave% token, a line break, 60, a line break and %seconds%!; untimed levels
                // show %go%.
                message = ActiveLevel.Timeout > 0
                    ? string.Format("%youhave%{0}{1}{0}%seconds%!", Environment.NewLine, ActiveLevel.Timeout)
                    : "%go%";
                break;
        }
        // The message is placed at the centre of the current camera's view.
        InterfaceManager.CreateActionScore(message, CameraHelper.Current.ViewportToWorldPoint(new Vector2(0.5f, 0.5f)), 2f);
    }

    public void ActivateLevel(LevelId id, bool immediately)
    {
        if (ActiveLevel != null)
            ActiveLevel.Active = false;
        // Single throws unless exactly one level has the id, so ids in Levels must be unique.
        ActiveLevel = Levels.Single(i => i.Id == id);
        ActiveLevel.Active = true;
        Contract.Assert(Levels.Any(), string.Empty);
    }

    public void DestroyBubbles(List<Bubble> bubbles, bool playSound, float explosionForce)
    {
        // Returns early on an empty list, which is the usual case when DestroyFallenBubbles calls
        // this each physics step.
        if (bubbles.Count == 0)
            return;

        #region Sound

        if (playSound)
        {
            // The sound is chosen by the first bubble only; for plain bubbles it depends on
            // whether an explosion force was given.
            switch (bubbles[0].Ability)
            {
                case BubbleAbility.Bomb:
                    AudioPlayer.PlayEffect(AudioEffect.Bomb);
                    break;
                case BubbleAbility.Skull:
                    AudioPlayer.PlayEffect(AudioEffect.Skull);
                    break;
                case BubbleAbility.Gift:
                case BubbleAbility.Help:
                    AudioPlayer.PlayEffect(AudioEffect.Gift);
                    break;
                case BubbleAbility.Ametist:
                case BubbleAbility.Ruby:
                case BubbleAbility.Sapphire:
                case BubbleAbility.Emerald:
                case BubbleAbility.Time:
                    AudioPlayer.PlayEffect(AudioEffect.Crystal);
                    break;
                default:
                    AudioPlayer.PlayEffect(explosionForce <= 0f ? AudioEffect.BubblePop : AudioEffect.BubbleBoom);
                    break;
            }
        }
        if (bubbles.Count >= 16 && Settings.Holyshit)
            AudioPlayer.PlayEffect(AudioEffect.Holyshit);

        #endregion

        // Bubbles leave Pool before Boom runs, so the explosion pushes only the bubbles that stay.
        foreach (var bubble in bubbles)
            Pool.Remove(bubble);

        foreach (var bubble in bubbles)
            Boom(bubble, explosionForce);

        #region Delayed destroy

        // Each bubble is disposed 0.025 s after the previous one, e.g. with ten bubbles the last
        // is disposed 0.225 s after the first.
        for (int i = 0; i < bubbles.Count; i++)
        {
            var bubble = bubbles[i];
            TaskScheduler.CreateTask(bubble.Dispose, 0.025f * i);
        }

        #endregion

        if (explosionForce > 0f && bubbles[0].Type != BubbleType.Shit)
            bubbles[0].ForceExplode();

        #region CreateBubbles

        // Refills as many bubbles as were destroyed, limited by the level total; the round
        // completes when Pool is empty or holds only Stone and Skull bubbles, which a tap cannot
        // turn into points.
        CreateBubbles(bubbles.Count);
        if (Pool.Count == 0 || Pool.All(i => i.Ability == BubbleAbility.Stone || i.Ability == BubbleAbility.Skull))
            CompleteGame();

        #endregion
    }

    public void CleanupGame()
    {
        // Once the state is Ready, pending CreateBubble tasks find it not Running and do nothing.
        Resume();
        GameData.State = GameState.Ready;
        // Bubbles are disposed at once here, unlike the staggered disposal in DestroyBubbles.
        Pool.ForEach(i => i.Dispose());
        Pool.Clear();
    }

    /// <summary>
    /// Ends a running round once; the early return stops a second call, such as the timer firing
    /// after the pool ran out. Progress rises by one only when the score reaches the first target
    /// on the level whose Progress equals the profile's, so replaying a lower level does not
    /// advance it. The score is appended to that level's highscore list, which is created on first
    /// play.
    /// </summary>
    void CompleteGame()
    {
        if (State != GameState.Running)
            return;
        CleanupGame();

        #region Progress

        // cherrypicking ftw
        if (GameData.Score >= ActiveLevel.TargetScore1 && ActiveLevel.Progress == Profile.Progress)
            Profile.Progress++;

        // highscores
        if (Profile.Highscores.ContainsKey(ActiveLevel.Id))
            Profile.Highscores[ActiveLevel.Id].Add(GameData.Score);
        else
            Profile.Highscores.Add(ActiveLevel.Id, new List<int> { GameData.Score });
        InterfaceManager.RefreshLevelPanel();

        //store
        TaskScheduler.CreateTask(() =>
        {
            // GameData and ActiveLevel are read when this task runs, two seconds later, not when
            // it is scheduled.
            Profile.Save();
            InterfaceManager.ShowCurrentScore(GameData.Score, ActiveLevel.Id, ActiveLevel.TargetScore1, ActiveLevel.TargetScore2, ActiveLevel.TargetScore3);
        }, 2f);

        #endregion
    }

    /// <summary>
    /// Fallback when the raycast misses: takes the bubble nearest the touch and accepts it if its
    /// centre lies within 0.75 of its x scale, e.g. 0.75 world units for scale 1. Sorting reorders
    /// the shared Pool by distance as a side effect.
    /// </summary>
    static bool CrookedFingerFix(Vector3 position, ref Transform hit)
    {
        if (Pool == null || Pool.Count == 0)
            return false;
        var touchPosition = (Vector2)CameraHelper.Current.ScreenToWorldPoint(position);
        Pool.Sort((x, y) => Vector2.Distance(x.transform.position, touchPosition).CompareTo(Vector2.Distance(y.transform.position, touchPosition)));
        var bubble = Pool[0];
        if (Vector2.Distance(bubble.transform.position, touchPosition) > 0.75f * bubble.transform.localScale.x)
            return false;
        hit = bubble.transform;
        return true;
    }
    #endregion

    #region Additional scripts

    private void ReturnOuterBubbles()
    {
        foreach (var bubble in Pool)
        {
            // Each coordinate is clamped into Frame separately, and Frame is rebuilt on each of
            // these reads.
            var targetPos = bubble.transform.position;
            if (targetPos.x < Frame.Min.x)
                targetPos.x = Frame.Min.x;
            if (targetPos.x > Frame.Max.x)
                targetPos.x = Frame.Max.x;
            if (targetPos.y < Frame.Min.y)
                targetPos.y = Frame.Min.y;
            if (targetPos.y > Frame.Max.y)
                targetPos.y = Frame.Max.y;
            bubble.transform.position = targetPos;
        }
    }

    private void DestroyFallenBubbles()
    {
        // ToList copies the matches, so DestroyBubbles can remove them from Pool without changing
        // the sequence being read.
        var trash = Pool.Where(bubble => bubble.transform.position.y < -4).ToList();
        DestroyBubbles(trash, false, 0);
    }

    private Vector2 GetBubbleDropPosition()
    {
        // The slot grid is rebuilt only once every slot has been used. Normally 8 columns by 32
        // rows give 256 slots at x 0.5 to 7.5 and y 16 to 47; Decay uses every second column and
        // row, giving 64 slots at x 1, 3, 5, 7 and y 16 to 46.
        if (_bubbleDropPositions.Count == 0)
        {
            _bubbleDropPositions = new List<Vector2>();
            var decaying = ActiveLevel.Id == LevelId.Decay;
            var step = decaying ? 2 : 1;
            var offset = decaying ? 1f : 0.5f;
            for (var i = 0; i < 8; i += step)
            {
                for (var j = 0; j < 32; j += step)
                {
                    // Adds a horizontal offset of up to about 0.1 units, so a column of slots is
                    // not exactly vertical.
                    var xDiff = new Vector2(_random.Next(-100, 100) / 1000f, 0);
                    _bubbleDropPositions.Add(new Vector2(i + offset, j + 16) + xDiff);
                }
            }
        }
        // Picks a slot at random and removes it, so no two bubbles share a slot until the grid is
        // rebuilt.
        var index = _random.Next(0, _bubbleDropPositions.Count);
        var dropPosition = _bubbleDropPositions[index];
        _bubbleDropPositions.RemoveAt(index);
        return dropPosition;
    }

    private void CreateBubbles(int number)
    {
        // E.g. with 100 allowed, 95 already created and 8 requested, 5 tasks are scheduled, 0.02 s
        // apart; a zero or negative cap schedules none.
        number = Math.Min(number, ActiveLevel.BubblesInGame - GameData.BubblesCreated);
        for (var i = 0; i < number; i++)
            TaskScheduler.CreateTask(CreateBubble, 0.02f * i);
    }

    public void CreateBubble()
    {
        // The total is checked again here, since refills requested before earlier ones have run
        // all saw the same created count.
        if (Engine.Game.State != GameState.Running || GameData.BubblesCreated >= ActiveLevel.BubblesInGame)
            return;
        // One index picks both the type and the base ability, and a rare gem may then replace that
        // ability.
        var index = DefineBubbleIndex();
        var type = ActiveLevel.Bubbles[index];
        var ability = RandomCrystal(ActiveLevel.Abilities[index]);
        if (ActiveLevel.Id != LevelId.Decay)
        {
            // Outside Decay, the last bubble of a level, e.g. the 100th of 100, is a Gift; the one
            // before becomes Help for a player with three or more retries who has less than half
            // the first target score.
            if (GameData.BubblesCreated + 1 == ActiveLevel.BubblesInGame)
            {
                type = BubbleType.Gift;
                ability = BubbleAbility.Gift;
            }
            else if (GameData.BubblesCreated + 2 == ActiveLevel.BubblesInGame &&
                     global::InterfaceManager.Retries >= 3 && GameData.Score < ActiveLevel.TargetScore1 / 2)
            {
                type = BubbleType.Help;
                ability = BubbleAbility.Help;
            }
        }

        var parentGameObject = PrefabsHelper.InstantiateBubble(type, ability);
        var bubble = parentGameObject.GetComponent<Bubble>();
        // Decay bubbles start at 1.4, which DecayBubbles shrinks by 0.25 per split down to 0.65,
        // where splitting stops; RandomSize uses a draw from Next(65, 140) divided by 100.
        bubble.Size =
            ActiveLevel.Id == LevelId.Decay ? 1.4f :
            ActiveLevel.Id == LevelId.RandomSize ? _random.Next(65, 140) / 100f :
            1f;
        bubble.transform.position = GetBubbleDropPosition();
        bubble.transform.parent = BubblesTransform;
        Pool.Add(bubble);
        // Counts toward the level total; children made by DecayBubbles are not counted.
        GameData.BubblesCreated++;
    }

    /// <summary>
    /// Each check passes only when Next returns 0, with emerald tried first, so the chances run
    /// from roughly 1 in 1500 for Emerald to 1 in 10000 for Ametist; otherwise the given ability is
    /// kept.
    /// </summary>
    private BubbleAbility RandomCrystal(BubbleAbility bubbleAbility)
    {
        if (_random.Next(0, 1500) == 0)
            return BubbleAbility.Emerald;
        if (_random.Next(0, 2000) == 0)
            return BubbleAbility.Sapphire;
        if (_random.Next(0, 3000) == 0)
            return BubbleAbility.Ruby;
        if (_random.Next(0, 10000) == 0)
            return BubbleAbility.Ametist;
        return bubbleAbility;
    }

    private int DefineBubbleIndex()
    {
        // Roulette pick over percentages: with distribution {50, 30, 20}, a draw of 65 passes 50,
        // then falls under 80 and returns index 1. The entries must add up to at least 100, or
        // high draws reach the throw.
        var randValue = _random.Next(0, 100);
        var sum = 0;
        for (var i = 0; i < ActiveLevel.BubbleDistribution.Length; i++)
        {
            sum += ActiveLevel.BubbleDistribution[i];
            if (randValue < sum)
                return i;
        }
        throw new Exception();
    }

    private void DecayBubbles(IEnumerable<Bubble> trash)
    {
        // Only bubbles of size 0.8 or more split; each offers three spots (above, lower left and
        // lower right), and a spot is skipped when its draw is 75 or more, so about three in four
        // spots get a child.
        foreach (var bubble in trash.Where(i => i.Size >= 0.8))
        {
            var newPositions = new[]
                {
                    new Vector2(bubble.transform.position.x, bubble.transform.position.y + 0.5f),
                    new Vector2(bubble.transform.position.x - 0.5f, bubble.transform.position.y - 0.25f),
                    new Vector2(bubble.transform.position.x + 0.5f, bubble.transform.position.y - 0.25f)
                };
            foreach (var position in newPositions)
            {
                if (_random.Next(0, 100) >= 75)
                    continue;
                var size = bubble.Size - 0.25f;
                // A child keeps its parent's type on draws below 70 and otherwise gets a random
                // type of the level.
                var type = _random.Next(0, 100) < 70 ? bubble.Type : ActiveLevel.Bubbles[_random.Next(0, ActiveLevel.Bubbles.Length)];
                var go = PrefabsHelper.InstantiateBubble(type, RandomCrystal(BubbleAbility.None));
                var newBubble = go.GetComponent<Bubble>();
                newBubble.Size = size;
                newBubble.transform.localScale = size * Vector3.one;
                newBubble.transform.position = position;
                newBubble.transform.parent = BubblesTransform;
                // Children join Pool directly without counting toward BubblesCreated, so they do
                // not use up the level total.
                Pool.Add(newBubble);
            }
        }
    }

    private void HandleInput()
    {
        if (Input.GetKeyUp(KeyCode.T)) throw new ApplicationException("Test exception =)");

        if (GameData.State != GameState.Running) return;

        #region Input

        // Touch input takes precedence: while any touch is down the mouse is ignored, and every
        // touch that began this frame is handled.
        if (Input.touchCount > 0)
        {
            for (var i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                    TouchMade(touch.position);
            }

        }
        else if (Input.GetMouseButtonDown(0))
        {
            TouchMade(Input.mousePosition);
        }

        #endregion
    }

    private void TouchMade(Vector3 position)
    {
        var hit = RaycastHelper.GetHitedTransform(position);
        // The raycast hit comes first; the nearest-bubble fallback is tried only when it misses.
        if (hit == null && !CrookedFingerFix(position, ref hit))
            return;
        var bubble = hit.GetComponent<Bubble>();
        // Taps on bubbles no longer in Pool, such as ones already bursting, and on Stone bubbles
        // are ignored.
        if (bubble == null || !Pool.Contains(bubble) || bubble.Ability == BubbleAbility.Stone)
            return;

        var burstPool = GetBurstPool(bubble);
        var actionScoreData = GetActionScoreData(burstPool);
        if (actionScoreData.Score != 0 || actionScoreData.Text != null)
        {
            // The score is floored at zero, so a Skull penalty cannot make it negative.
            GameData.Score = Math.Max(GameData.Score + actionScoreData.Score, 0);
            InterfaceManager.CreateActionScore(actionScoreData.Text, hit.transform.position, 1.2f);
            InterfaceManager.UpdateScore();
            InterfaceManager.UpdateTargetScore();
        }
        // Decay's children join Pool before the burst, so bursting the last group leaves them in
        // play rather than ending the round.
        if (ActiveLevel.Id == LevelId.Decay)
            DecayBubbles(burstPool);

        DestroyBubbles(burstPool, true, actionScoreData.Explosion);
    }

    /// <summary>
    /// Pushes every bubble in Pool away from the burst point with (force + 1) times a draw from
    /// Next(100, 140), divided by distance and passed with radius 2.5. E.g. force 40 and a draw of
    /// 120 give 4920, so a bubble 2 units away gets 2460.
    /// </summary>
    private static void Boom(Component bubble, float force)
    {
        var explosion = (force + 1) * new CryptoRandom().Next(100, 140);
        Pool.ForEach(i =>
            i.rigidbody.AddExplosionForce(
                explosion / Vector2.Distance(i.transform.position, bubble.transform.position),
                bubble.transform.position,
                2.5f)
            );
    }

    /// <summary>
    /// Flood fill: the tapped bubble leaves Pool, then each group member in turn is checked against
    /// every bubble still in Pool, and same-type bubbles closer than half their summed sizes plus
    /// 0.25 join the group and leave Pool. Two size-1 bubbles are neighbours below 1.25 units
    /// apart. Taking members out of Pool keeps any bubble from being added twice. Emerald, Ruby and
    /// Sapphire burst alone.
    /// </summary>
    private static List<Bubble> GetBurstPool(Bubble bubble)
    {
        var burstPool = new List<Bubble>(new[] { bubble });
        Pool.Remove(bubble);
        if (bubble.Ability == BubbleAbility.Emerald || bubble.Ability == BubbleAbility.Ruby || bubble.Ability == BubbleAbility.Sapphire)
            return burstPool;
        var currentElement = 0;
        while (true)
        {
            var neighborBuffer = new List<Bubble>();
            for (var i = 0; i < Pool.Count; i++)
            {
                var currentBubble = burstPool[currentElement];
                var neighbor = Pool[i];
                if (currentBubble.Type == neighbor.Type &&
                    (Vector2.Distance(currentBubble.transform.position, neighbor.transform.position) < (neighbor.Size + currentBubble.Size) / 2 + 0.25f))
                    neighborBuffer.Add(neighbor);
            }
            if (neighborBuffer.Any())
                foreach (var neighbor in neighborBuffer)
                {
                    burstPool.Add(neighbor);
                    Pool.Remove(neighbor);
                }
            // currentElement walks the growing group, and the loop ends once the last added member
            // has been scanned.
            if (currentElement == burstPool.Count - 1)
                break;
            currentElement++;
        }
        return burstPool;
    }

    public ActionScoreData GetActionScoreData(IList<Bubble> burstPool)
    {
        #region health & mana
        // In HealthMana, Strawberry groups feed health and Blueberry groups feed mana on the same
        // curve as the score, and scoring then goes on as usual.
        if (ActiveLevel.Id == LevelId.HealthMana)
        {
            var healthMana = Finder.FindObjectOfType<HealthMana>();
            switch (burstPool[0].Type)
            {
                case BubbleType.Strawberry:
                    healthMana.Health += CalcScore(burstPool.Count);
                    break;
                case BubbleType.Blueberry:
                    healthMana.Mana += CalcScore(burstPool.Count);
                    break;
            }
        }
        #endregion

        #region skull & bombs
        // A Bomb group in SkullCrusher earns 10 per Skull in it and a strong explosion, and skips
        // the rest of the scoring.
        if (ActiveLevel.Id == LevelId.SkullCrusher && burstPool[0].Ability == BubbleAbility.Bomb)
        {
            var sum = 10 * burstPool.Count(i => i.Ability == BubbleAbility.Skull);
            var result = sum != 0 ? string.Format("[00ff00]%boom%\r\n+{0}![-]", sum) : "[ff0000]%boom%[-]";
            return new ActionScoreData { Score = sum, Text = result, Explosion = 40 };
        }
        #endregion

        switch (burstPool[0].Ability)
        {
            // Stone cannot reach here through TouchMade, which rejects Stone taps.
            case BubbleAbility.Stone: throw new Exception();
            case BubbleAbility.Bomb: return new ActionScoreData { Text = "[ff0000]%boom%[-]", Explosion = 40f };
            case BubbleAbility.Skull:
                // Minus 10 per Skull in the group, e.g. three skulls give -30.
                var negative = -10 * burstPool.Count(i => i.Ability == BubbleAbility.Skull);
                var name = string.Format("[ff0000]%oops%\r\n{0}[-]", negative);
                return new ActionScoreData { Score = negative, Text = name, Explosion = 20f };
            case BubbleAbility.Ametist:
            case BubbleAbility.Ruby:
            case BubbleAbility.Sapphire:
            case BubbleAbility.Emerald:
                // Gems are worth 25 (Sapphire), 50 (Emerald), 75 (Ruby) and 100 (Ametist) each,
                // and the label uses the first bubble's ability in lower case.
                var sum = 25 * burstPool.Count(i => i.Ability == BubbleAbility.Sapphire);
                sum += 50 * burstPool.Count(i => i.Ability == BubbleAbility.Emerald);
                sum += 75 * burstPool.Count(i => i.Ability == BubbleAbility.Ruby);
                sum += 100 * burstPool.Count(i => i.Ability == BubbleAbility.Ametist);
                return new ActionScoreData
                {
                    Score = sum,
                    Text = string.Format("[00ff00]%{0}%!\r\n+{1}![-]", burstPool[0].Ability.ToString().ToLower(), sum)
                };
            case BubbleAbility.Gift:
                // 20 plus 5 times a draw from Next(0, 11), e.g. a draw of 4 gives 40.
                var gift = 20 + (_random.Next(0, 11) * 5);
                var winning = string.Format("[00ff00]%gift%{0}+{1}![-]", Environment.NewLine, gift);
                return new ActionScoreData { Score = gift, Text = winning };
            case BubbleAbility.Help:
                var help = 100;
                var helping = string.Format("[00ff00]%help%{0}+{1}![-]", Environment.NewLine, help);
                return new ActionScoreData { Score = help, Text = helping };

            default:
                // A lone plain bubble scores nothing and shows no text, so TouchMade leaves the
                // score alone.
                if (burstPool.Count == 1)
                    return new ActionScoreData();
                #region Explosive

                // In Explosive, a group may blow up instead of scoring.
                if (ActiveLevel.Id == LevelId.Explosive && RandomExplosion(burstPool))
                    return new ActionScoreData { Text = "[ff0000]%boom%[-]", Explosion = 20 };

                #endregion
                // bonus is the full award and score is the part above one point per bubble: a
                // group of 10 gives bonus 20 and score 10, shown as 10 and +10.
                var bonus = CalcScore(burstPool.Count);
                var score = bonus - burstPool.Count;
                #region Monkey
                if (ActiveLevel.Id == LevelId.Monkey && Engine.LightSwitch.BubbleType == burstPool[0].Type)
                {
                    score *= 2;
                    bonus += score;
                }
                #endregion
                #region Jaws
                // Time groups in Jaws add score seconds to the timer instead of points, and the
                // teeth move only when that extra is positive.
                if (ActiveLevel.Id == LevelId.Jaws && burstPool[0].Ability == BubbleAbility.Time)
                {
                    Engine.Timer.AddTimeBonus(score);
                    if (score > 0)
                        ((Jaws)ActiveLevel).MoveTeeth();
                    return score > 0 ? new ActionScoreData { Text = string.Format("[ffffff]+{0}{1}%seconds%[-]", score, Environment.NewLine), } : new ActionScoreData();
                }
                #endregion
                var text = string.Format("[ffffff]{0}[-]", burstPool.Count);
                if (score > 0)
                    text += string.Format("[00ff00]+{0}[-]", score);
                return new ActionScoreData { Score = bonus, Text = text };
        }
    }

    public bool RandomExplosion(IList<Bubble> burstPool)
    {
        // Groups of four or fewer never explode. Above that, the chance in percent is the
        // threshold times the count over 10, e.g. six Grape bubbles give 55 × 6 / 10 = 33, and
        // twelve Strawberry give 108, which always passes; unlisted types never explode.
        if (burstPool.Count <= 4)
            return false;
        const int normal = 90;
        float threshold;
        switch (burstPool[0].Type)
        {
            case BubbleType.Strawberry: threshold = normal; break;
            case BubbleType.Lemon:
            case BubbleType.Orange: threshold = 75f; break;
            case BubbleType.Grape: threshold = 55f; break;
            case BubbleType.Blueberry: threshold = 30f; break;
            default: threshold = 0f; break;
        }
        var randVal = _random.Next(0, 100);
        return randVal < threshold * burstPool.Count / 10;
    }

    /// <summary>
    /// Score curve: 0 for one bubble, the count itself up to 3, then count to the power 1.32
    /// truncated, plus one more per bubble above 32. E.g. 4 gives 6, 10 gives 20, and 40 gives 130
    /// + 8 = 138.
    /// </summary>
    static int CalcScore(int count)
    {
        if (count <= 1)
            return 0;
        if (count <= 3)
            return count;
        if (count <= 32)
            return (int)Mathf.Pow(count, 1.32f);
        return (int)Mathf.Pow(count, 1.32f) + (count - 32);
    }
    #endregion
}
