/*
 * A value-type pair of integer X and Y coordinates, marked serializable.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Gameplay {
	[Serializable]
	public struct IntVector2 {
		public int X;
		public int Y;
	}
}
