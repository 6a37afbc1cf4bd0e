using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Rigidbody = UnityEngine.Rigidbody;

/// <summary>
/// Creates one fixed red magnet and one fixed blue magnet each time the level is activated.
/// </summary>
public class Magneto : Default
{
	public override void ActivateExtension(bool activate)
	{
		base.ActivateExtension(activate);

		if (!activate) return;

		// Magnets left from an earlier activation are destroyed first so they do not pile up.
		foreach(var magneto in GetComponentsInChildren<BubbleMagneto>()) Destroy(magneto.gameObject);
		var red = PrefabsHelper.InstantiateBubble(BubbleType.Strawberry, BubbleAbility.Magneto);
		var blue = PrefabsHelper.InstantiateBubble(BubbleType.Blueberry, BubbleAbility.Magneto);

		var transform1 = red.transform;
		var transform2 = transform;
		blue.transform.parent = transform2;
		transform1.parent = transform2;

		red.transform.localPosition = new Vector2(2, 8);
		blue.transform.localPosition = new Vector2(6, 4);

		var blukey = blue.transform;
		var vector3 = 2 * Vector3.one;
		blukey.localScale = vector3;
		transform1.localScale = vector3;

		Rigidbody redBody = red.rigidbody;
		// Freezing the position keeps both magnets pinned while they pull on the other bubbles.
		RigidbodyConstraints redConstraint = RigidbodyConstraints.FreezePosition;
		blue.rigidbody.constraints = redConstraint;
		redBody.constraints = redConstraint;

		// The ability is changed after instantiation, so the bubbles are built as magnets but then
		// carry Ruby and Sapphire.
		red.GetComponent<Bubble>().Ability = BubbleAbility.Ruby;
		blue.GetComponent<Bubble>().Ability = BubbleAbility.Sapphire;

		foreach (var go in new[] { red, blue })
		{
			var light = go.GetComponentInChildren<Light>();
			// Halo has no typed component here, so it is looked up by its string name.
			var halo = (Behaviour)go.transform.FindChild("Halo").GetComponent("Halo");
			light.enabled = true;
			light.range = 3;
			light.intensity = 2f;
			halo.enabled = false;

			go.GetComponent<BubbleMagneto>().Power = 100;

		}
	}
}
