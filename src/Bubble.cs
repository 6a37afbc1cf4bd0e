/*
 * A bubble component that carries its type and ability, ties its size to mass and scale, and
 * spawns an explosion effect when disposed. Each effect object is destroyed DestroyTimeout seconds
 * after it is spawned.
 */
using System;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Bubble : MonoBehaviour, IDisposable {
    private const int DestroyTimeout = 4;

    public BubbleType Type;
    public BubbleAbility Ability;
    public Transform Shell;

    private Transform _explosion;

    /// <summary>
    /// Mass and uniform scale stay equal: setting 2 gives mass 2 and scale (2,2,2), and the getter
    /// reads back the mass.
    /// </summary>
    public float Size
    {
        get { return rigidbody.mass; }
        set
        {
            rigidbody.mass = value;
            transform.localScale = value * Vector3.one;
        }
    }

    public void Update()
    {
        if (Shell != null) Shell.transform.rotation = Quaternion.Euler(0, 0, -transform.rotation.eulerAngles.z);
    }

    public void Dispose()
    {
        // An inactive bubble is destroyed with no effect. Shit bubbles use the explosion for their
        // ability, and all others use the pop for their type.
        if (gameObject.activeSelf)
        {
            if (Type == BubbleType.Shit) Explode(); else Pop();
        }
        Destroy(gameObject);
    }

    public void ForceExplode()
    {
        var explosion = PrefabsHelper.InstantiateExplosion(BubbleAbility.Bomb);
        explosion.transform.position = transform.position;
        
        // Activation is handed to the scene's TaskScheduler with a short delay, as in Explode; Pop
        // leaves the effect's active state as loaded.
        Finder.FindObjectOfType<TaskScheduler>()
            .CreateTask(() => explosion.SetActive(true), 0.01f);
        
        Destroy(explosion, DestroyTimeout);
    }

    private void Explode()
    {
        var explosion = PrefabsHelper.InstantiateExplosion(Ability);
        explosion.transform.position = transform.position;

        Finder.FindObjectOfType<TaskScheduler>()
            .CreateTask(() => explosion.SetActive(true), 0.001f);

        Destroy(explosion, DestroyTimeout);
    }

    private void Pop()
    {
        var explosion = PrefabsHelper.InstantiateExplosion(Type);
        explosion.transform.position = transform.position;

        var random = new CryptoRandom();

        var particleSystem = explosion.GetComponentInChildren<ParticleSystem>();

        // Shifts each RGB channel by random.Next(-25, 25)/100, so a draw of 20 brightens by 0.2.
        // Alpha is zeroed so that += leaves the start alpha unchanged.
        var color = Color.white*random.Next(-25, 25)/100; 
        color.a = 0; // Тупой альфа-канал

        particleSystem.startColor += color;
        particleSystem.startSize *= Size;

        Destroy(explosion, DestroyTimeout);
    }
}
