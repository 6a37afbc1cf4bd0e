/*
 * An empty component marked with the Obsolete attribute; it adds no behavior.
 */
using System;
using UnityEngine;

[Obsolete]
public class AutoScalePanel : MonoBehaviour {}
