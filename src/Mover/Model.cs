using Controller;
using UnityEngine;

namespace Mover
{
    /// <summary>
    /// A pooled mover (a child of MoverPooler). The spawner places it SPAWN_DISTANCE units from the
    /// player on the side it comes from; it then moves straight at the player in scaled time. An
    /// enemy that gets within REACH_DISTANCE loses the round, a friend that does is saved.
    /// </summary>
    public class Model : MonoBehaviour
    {
        public const float SPAWN_DISTANCE = 30f;
        public const float REACH_DISTANCE = 4f;

        public Enums.MoverState state;
        public bool isDead;
        public Enums.MoverType type;
        public Enums.Direction direction;
        public float speed;

        public Sprite sprEnemy, sprFriend;

        // Distance left to the arena centre (0,0), where the player sits. Movers travel on the
        // line to the centre, not to the player's transform, so the knockback never bends them.
        private float distance;

        /// <summary>
        /// dir is the side the mover comes from, and so the direction the player shoots to hit
        /// it. At speed 50 it needs 0.4 s to cover the first 20 units, the lead the recorder
        /// stamps before each shot.
        /// </summary>
        public void Spawn(Enums.Direction dir, Enums.MoverType moverType, float moverSpeed)
        {
            direction = dir;
            type = moverType;
            speed = moverSpeed;
            isDead = false;
            distance = SPAWN_DISTANCE;
            GetComponent<SpriteRenderer>().sprite = type == Enums.MoverType.Friend ? sprFriend : sprEnemy;
            PlaceAt(distance);
            state = Enums.MoverState.OnScene;
        }

        private void Update()
        {
            if (state != Enums.MoverState.OnScene || isDead || Game_C.Instance.hasLost)
            {
                return;
            }

            distance -= speed * Time.deltaTime;

            if (distance > REACH_DISTANCE)
            {
                PlaceAt(distance);
                return;
            }

            PlaceAt(REACH_DISTANCE);
            ReachPlayer();
        }

        private void PlaceAt(float distanceToPlayer)
        {
            Vector2 position = Helper.Direction_To_Vector2(direction) * distanceToPlayer;
            transform.SetPositionXY(position.x, position.y);
        }

        private void ReachPlayer()
        {
            if (type == Enums.MoverType.Friend)
            {
                Game_C.Instance.IncreaseGoodGuysSaved();
                MoverPooler.Instance.SetMoverToInactive(this);
            }
            else if (Overlord.Instance.godMode)
            {
                MoverPooler.Instance.SetMoverToInactive(this);
            }
            else
            {
                Game_C.Instance.ResetCombos();
                Event_C.Instance.On_Game_Lost(gameObject, direction);

                // A loss is ignored after a win (level 5's cinematic keeps spawning), so the
                // mover goes back to the pool instead of calling again every frame.
                if (!Game_C.Instance.hasLost)
                {
                    MoverPooler.Instance.SetMoverToInactive(this);
                }
            }
        }

        public void Get_Killed()
        {
            isDead = true;
            MoverPooler.Instance.SetMoverToInactive(this);
        }
    }
}
