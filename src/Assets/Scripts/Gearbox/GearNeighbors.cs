/*
 * Pairs an integer Id with an IntVector2 Direction in a serializable struct stored by value.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Gearbox {
	[Serializable]
	public struct GearNeighbors {
		public int Id;
		[SerializeField]
		public IntVector2 Direction;
	}
}
