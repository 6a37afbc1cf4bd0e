/*
 * On each activation, replaces its magnet bubbles with a fresh strawberry and blueberry pair. Both
 * are fixed in place at double size, lit, without halo, and given power 100.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class Magneto : Default
{
	public override void ActivateExtension(bool activate)
	{
		base.ActivateExtension(activate);

		if (!activate) return;

		// Removing earlier magnets keeps repeated activations from piling up pairs.
		foreach(var magneto in GetComponentsInChildren<BubbleMagneto>()) Destroy(magneto.gameObject);
		var red = PrefabsHelper.InstantiateBubble(BubbleType.Strawberry, BubbleAbility.Magneto);
		var blue = PrefabsHelper.InstantiateBubble(BubbleType.Blueberry, BubbleAbility.Magneto);

		blue.transform.parent = transform;
		red.transform.parent = transform;

		red.transform.localPosition = new Vector2(2, 8);
		blue.transform.localPosition = new Vector2(6, 4);

		blue.transform.localScale = 2 * Vector3.one;
		red.transform.localScale = 2 * Vector3.one;

		blue.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
		red.rigidbody.constraints = RigidbodyConstraints.FreezePosition;

		red.GetComponent<Bubble>().Ability = BubbleAbility.Ruby;
		blue.GetComponent<Bubble>().Ability = BubbleAbility.Sapphire;

		foreach (var go in new[] { red, blue })
		{
			var light = go.GetComponentInChildren<Light>();
			// The halo is fetched by type name and cast to Behaviour so that its enabled flag can
			// be set.
			var halo = (Behaviour)go.transform.FindChild("Halo").GetComponent("Halo");
			light.enabled = true;
			light.range = 3;
			light.intensity = 2f;
			halo.enabled = false;

			go.GetComponent<BubbleMagneto>().Power = 100;

		}
	}
}
