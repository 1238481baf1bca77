using Assets.Scripts.Gameplay;
using UnityEngine;

namespace Assets.Scripts.Gearbox
{
    /// <summary>
    /// A dogleg H gate: each position sits one stick step from the centre (stick up is Y -1).
    /// Pointing the stick at a position with the clutch in selects it.
    /// </summary>
    public class GearboxController : MonoBehaviour
    {
        //The gear each GearBoxPosition gives, in the enum's order
        private static readonly int[] Gears = { -1, 1, 0, 0, 2, 3, 0, 4, 5 };

        private readonly GearNeighbors[] _gate =
        {
            Entry(GearBoxPosition.Reverse, -1, -1),
            Entry(GearBoxPosition.FirstGear, -1, 1),
            Entry(GearBoxPosition.NeturalFirstRev, -1, 0),
            Entry(GearBoxPosition.NeutralSecondThird, 0, 0),
            Entry(GearBoxPosition.SecondGear, 0, -1),
            Entry(GearBoxPosition.ThirdGear, 0, 1),
            Entry(GearBoxPosition.NeutralFourthFifth, 1, 0),
            Entry(GearBoxPosition.FourthGear, 1, -1),
            Entry(GearBoxPosition.FifthGear, 1, 1)
        };

        private GearBoxPosition _position = GearBoxPosition.NeutralSecondThird;

        /// <summary>
        /// Moves to the position the stick points at and sets the car's gear from it.
        /// </summary>
        /// <param name="stickPos">The stick on a -1..1 grid, Y negated</param>
        /// <param name="car">The car whose gear is set</param>
        public void ChangeGear(IntVector2 stickPos, CarController.CarController car)
        {
            foreach (GearNeighbors neighbor in _gate)
            {
                if (neighbor.Direction.X == stickPos.X && neighbor.Direction.Y == stickPos.Y)
                    _position = (GearBoxPosition)neighbor.Id;
            }

            car.Gear = Gears[(int)_position];
        }

        private static GearNeighbors Entry(GearBoxPosition position, int x, int y)
        {
            return new GearNeighbors { Id = (int)position, Direction = new IntVector2 { X = x, Y = y } };
        }
    }
}
