/*
 * Steers a fish to peck at a random nibble spot in the aquarium. A factory picks the spot and
 * places a waiting point 1.5 units out along the spot's direction, and rejects the target when it
 * faces the wrong way or decorations block the path. After that, each PositionReached call moves
 * the target through three states: moving to the waiting point, turning toward the spot, then
 * nibbling at it. The cycle repeats until the nibble count runs out or the 30-second default
 * expiry passes.
 */
using UnityEngine;
using CalbeVio;

namespace AquariumEngine
{
    public class NibbleFishTarget : IFishTarget
    {
        private Fish fish;


        private float _expireTime;
        private int _timesToNibble;
        private Vector3 _direction;

        private Vector3 _nibblePosition;
        private Vector3 _stayPosition;

        private bool _valid;
        private TargetType _type;

        public static NibbleFishTarget GetNewNibbleTarget(Fish fish, float expireInSeconds = 30f)
        {
            if (fish.aquarium.allNibbles.Count == 0)
            {
                return null;
            }
            // Integer Random.Range excludes the upper bound, so any index in the list can be
            // picked.
            var nibbleToChose = Random.Range(0, fish.aquarium.allNibbles.Count);
            var newTarget = new NibbleFishTarget();

            var targetNibble = fish.aquarium.allNibbles[nibbleToChose];
            newTarget._nibblePosition = targetNibble.position;
            newTarget._direction = targetNibble.direction;

            newTarget._stayPosition = newTarget._nibblePosition + newTarget.direction * 1.5f;
            newTarget._valid = true;
            newTarget._expireTime = Time.time + expireInSeconds;
            newTarget._type = TargetType.PreciseMove;
            // Gives 2, 3 or 4 nibbles, because the upper bound is excluded.
            newTarget._timesToNibble = Random.Range(2, 5);
            newTarget.fish = fish;

            // The check uses the vector from the fish's mouth to the waiting point, not to the
            // nibble spot itself.
            var targetVector = newTarget._stayPosition - fish.mouthPoint.position;
            if (!BBHelper.FacingEachOther(targetVector, newTarget.direction))
            {
                return null;
            }

            if (!Aquarium.CanTargetBeReachedWithoutDecoCollision(fish, newTarget._stayPosition))
            {
                return null;
            }

            return newTarget;
        }
    
        public Vector3 direction
        {
            get { return _direction; }
        }
    
        public Vector3 position
        {
            // Only the Nibble state aims at the spot itself; moving and turning both use the
            // waiting point.
            get { return type == TargetType.Nibble ? _nibblePosition : _stayPosition; }
        }
    
        public float reachDistance
        {
            get { return 0.5f; }
        }
    
        public bool isValid
        {
            get
            {
                if (_expireTime < Time.time) _valid = false;
                return _valid;
            }
        }
    
        public void PositionReached()
        {
            switch (_type)
            {
                    case TargetType.PreciseMove:
                    _type = TargetType.LookAt;
                    break;
                case TargetType.LookAt:
                    _type = TargetType.Nibble;
                    break;
                    default:
                    // With _timesToNibble at 3, the third nibble arrival brings it to 0 and ends
                    // the target.
                    _timesToNibble--;
                    if (_timesToNibble <= 0)
                    {
                        Invalidate();
                    }
                    else
                    {
                        // Until the last nibble, the fish is pushed back along the spot's
                        // direction, toward the waiting point, at speed 3.
                        fish.myRigidbody.velocity = direction * 3f;
                    }
                    // Dirt particles are spawned only when the fish is on screen.
                    if (fish.myRenderer.isVisible) fish.aquarium.EmitNibbleDirt(_nibblePosition);
                    _type = TargetType.PreciseMove;
                    break;
            }
        }
    
        public void Invalidate()
        {
            _valid = false;
        }

        public TargetType type
        {
            get { return _type; }
        }

        public void DrawGizmo()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(_stayPosition, 0.5f);
            Gizmos.DrawLine(_stayPosition, _nibblePosition);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_nibblePosition, 0.5f);


        }

        public void MoveTo(Vector3 target)
        {
        }
    }
}
