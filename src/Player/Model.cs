using Controller;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The player at the centre of each screen (Screen_C.obj_player). In the game a shot works as
    /// AutomaticPlayer's; in the menu and the custom levels screen it works their arrows and
    /// buttons; after a loss it picks one of the two arrows ("Again" or "Menu"). In the game it
    /// pulses to the beat as the walls do.
    /// </summary>
    public class Model : WallPulsing
    {
        private const float SHOT_DISTANCE = 32f;
        private const float KNOCKBACK_OFFSET = 1.25f;
        private const float BOUNCE_OFFSET = 3.5f;

        private Vector3 initialPosition;
        private Tweener knockbackTween;

        protected override void Start()
        {
            initialPosition = transform.position;

            if (SceneManager.GetActiveScene().name == "Game Screen")
            {
                ResumePulsing();
            }
        }

        public void Shoot(Enums.Direction dir)
        {
            string scene = SceneManager.GetActiveScene().name;

            if (scene == "Menu Screen")
            {
                ShootInMenu(dir);
            }
            else if (scene == "Custom Levels Screen")
            {
                ShootInCustomScreen(dir);
            }
            else if (scene == "Game Screen")
            {
                Turn(dir);
                SetKnockBack(dir);

                if (Game_C.Instance.hasLost)
                {
                    ShootLoseArrow(dir);
                }
                else
                {
                    ExecuteShooting(dir);
                }
            }
        }

        private void ShootInMenu(Enums.Direction dir)
        {
            Menu_C menu = Menu_C.Instance;

            if (menu == null || menu.isTweeningScreen)
            {
                return;
            }

            Turn(dir);
            SetKnockBack(dir);

            switch (dir)
            {
                case Enums.Direction.Left:
                    if (menu.goLeftArrow.activeInHierarchy)
                    {
                        menu.PreviousScreen();
                    }
                    break;
                case Enums.Direction.Right:
                    if (menu.goRightArrow.activeInHierarchy)
                    {
                        menu.NextScreen();
                    }
                    break;
                case Enums.Direction.Up:
                    // The host fires the up arrow's animation event that loads the chosen screen.
                    if (menu.goUpArrow.activeInHierarchy)
                    {
                        menu.MoveUpArrow();
                    }
                    else if (menu.goMenuButtonTop.activeInHierarchy)
                    {
                        menu.ToggleLevel(false);
                    }
                    break;
                case Enums.Direction.Down:
                    // ToggleLevel decides by the screen: quit, volume, or a sub-level.
                    menu.ToggleLevel(true);
                    break;
            }
        }

        private void ShootInCustomScreen(Enums.Direction dir)
        {
            CustomScreen custom = CustomScreen.Instance;

            if (custom == null || custom.isTweeningScreen)
            {
                return;
            }

            Turn(dir);
            SetKnockBack(dir);

            switch (dir)
            {
                case Enums.Direction.Left:
                    if (custom.goLeftArrow.activeInHierarchy)
                    {
                        custom.PreviousScreen();
                    }
                    break;
                case Enums.Direction.Right:
                    if (custom.goRightArrow.activeInHierarchy)
                    {
                        custom.NextScreen();
                    }
                    break;
                case Enums.Direction.Up:
                    if (custom.goUpArrow.activeInHierarchy)
                    {
                        custom.MoveUpArrow();
                    }
                    break;
                case Enums.Direction.Down:
                    if (custom.goDownArrow.activeInHierarchy)
                    {
                        custom.MoveDownArrow();
                    }
                    break;
            }
        }

        private void Turn(Enums.Direction dir)
        {
            transform.RotateZ(Helper.Direction_To_Angles(dir));
        }

        /// <summary>
        /// The ray starts at the player's resting position, so a shot fired during the knockback
        /// of the previous one still runs along the mover's line.
        /// </summary>
        private RaycastHit2D CastShot(Enums.Direction dir, string layer)
        {
            Vector2 origin = new Vector2(initialPosition.x, initialPosition.y);
            return Physics2D.Raycast(origin, Helper.Direction_To_Vector2(dir), SHOT_DISTANCE, 1 << LayerMask.NameToLayer(layer));
        }

        private void ExecuteShooting(Enums.Direction dir)
        {
            RaycastHit2D hit = CastShot(dir, "Mover");
            Mover.Model mover = hit.collider != null ? hit.collider.GetComponent<Mover.Model>() : null;

            // A shot that hits nothing breaks the streak.
            if (mover == null || mover.state != Enums.MoverState.OnScene || mover.isDead)
            {
                Game_C.Instance.ResetCombos();
                return;
            }

            if (mover.type == Enums.MoverType.Friend)
            {
                Game_C.Instance.ResetCombos();
                Event_C.Instance.On_Game_Lost(mover.gameObject, dir, true);
                return;
            }

            InstantiateShotBouncePrefab(dir, hit.collider);
            CameraShake.Instance.Small_Shake();
            mover.Get_Killed();
            Game_C.Instance.IncreaseCombosBy1();
            GUI_C.Instance.UpdateCombo();
            Game_C.Instance.IncreaseBadGuysDestroyed();
        }

        /// <summary>
        /// After a loss the arrows' children are "Again" (to the right) and "Menu" (to the left);
        /// only the first one shot counts.
        /// </summary>
        private void ShootLoseArrow(Enums.Direction dir)
        {
            if (!Event_C.Instance.goArrows.activeInHierarchy || Game_C.Instance.hasJustShotLoseArrow)
            {
                return;
            }

            RaycastHit2D hit = CastShot(dir, "Arrow");

            if (hit.collider == null)
            {
                return;
            }

            if (hit.collider.gameObject.name == "Again")
            {
                Game_C.Instance.hasJustShotLoseArrow = true;
                ResumePulsing();
                Game_C.Instance.RestartLevel();
            }
            else if (hit.collider.gameObject.name == "Menu")
            {
                Game_C.Instance.hasJustShotLoseArrow = true;
                Game_C.Instance.GoToMenu();
            }
        }

        private void InstantiateShotBouncePrefab(Enums.Direction dir, Collider2D objectHit)
        {
            GameObject shotBounce = MoverPooler.Instance.GetInactiveShotBounce();

            // Placed 3.5 units back toward the player from the mover hit, turned along the shot.
            Vector2 position = objectHit.transform.GetPositionXY() - Helper.Direction_To_Vector2(dir) * BOUNCE_OFFSET;
            shotBounce.SetPositionZ(-7);
            shotBounce.transform.RotateZ(Helper.Direction_To_Angles(dir));
            shotBounce.SetPositionXY(position.x, position.y);
        }

        private void SetKnockBack(Enums.Direction shotDirection)
        {
            if (knockbackTween != null && knockbackTween.IsActive())
            {
                knockbackTween.Kill();
                transform.position = initialPosition;
            }

            // Pushed 1.25 units on each axis opposite the shot, and back: 0.15 s in all. For
            // example a LeftUp shot from (0,0) moves to (1.25,-1.25,-7).
            Vector2 push = -Helper.Direction_To_Vector2(shotDirection);
            Vector3 endPos = new Vector3(initialPosition.x + Mathf.RoundToInt(push.x) * KNOCKBACK_OFFSET,
                initialPosition.y + Mathf.RoundToInt(push.y) * KNOCKBACK_OFFSET, -7);

            knockbackTween = transform.DOMove(endPos, 0.075f)
                .SetLoops(2, LoopType.Yoyo)
                    .SetEase(Ease.OutExpo);
        }

        public void Fade(float alpha)
        {
            GetComponent<SpriteRenderer>().DOFade(alpha, 0.3f);
        }

        /// <summary>
        /// Ends the loss sequence: the player stops pulsing and the arrows to restart or leave show.
        /// </summary>
        public void SetAsDead()
        {
            StopPulsing();
            Event_C.Instance.Show_Arrows();
        }
    }
}
