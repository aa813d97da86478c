/*
 * Fires the player's shot in one of eight directions and animates how the player reacts. Shoot
 * turns the object to face the direction and casts a ray against the "Mover" layer. On a hit it
 * places a pooled shot-bounce effect beside the target, shakes the camera and kills the target,
 * then plays a short recoil tween away from the shot and back. Start stores the resting position,
 * and every recoil target and every reset of an interrupted recoil is measured from it. A scale
 * pulse repeats through Update and AnimatePulse, but its flag starts false, so the loop begins
 * only after something calls AnimatePulse directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AutomaticPlayer : MonoBehaviour
{
    // VARIABLES
    public int shooterID;
    /// <summary>
    /// One pulse steps the scale through these factors in order: shrink to 0.9, overshoot to 1.08,
    /// then settle at 1.
    /// </summary>
    private float firstPulseFactor = 0.9f;
    private float secondPulseFactor = 1.08f;
    private float thirdPulseFactor = 1f;
    private bool readyToPulseAgain;
    /// <summary>
    /// Kept so the next shot can kill a recoil that is still playing before it starts its own.
    /// </summary>
    private Tweener knockbackTween;
    /// <summary>
    /// Distance in world units the recoil pushes the player against the shot; a diagonal shot moves
    /// it this far on both axes.
    /// </summary>
    private float KNOCKBACK_OFFSET = 1.25f;
    /// <summary>
    /// Captured once in Start. Recoils are computed from this point rather than from the current
    /// position, so rapid shots cannot walk the player away from its spot.
    /// </summary>
    private Vector3 initialPosition;
    private float initialPosX;
    private float initialPosY;

    // FUNCOES
    private void Start ()
    {
        knockbackTween = null;
        initialPosition = transform.position;
        initialPosX = initialPosition.x;
        initialPosY = initialPosition.y;
    }
    private void Update ()
    {
        if (readyToPulseAgain)
        {
            // StartCoroutine runs AnimatePulse up to its first yield at once, so the flag is
            // already false before the next frame and only one pulse runs at a time.
            StartCoroutine(AnimatePulse());
        }
    }
    public void Shoot (Enums.Direction dir)
    {
        // The ray is cast before SetKnockBack snaps the player back, so a shot fired mid-recoil
        // starts from the displaced position.
        StartToShoot(dir);
        SetKnockBack(dir);
    }
    private void StartToShoot (Enums.Direction dir)
    {
        Rotate(dir);
        ExecuteShooting(dir);
    }
    private void Rotate (Enums.Direction dir)
    {
        gameObject.transform.RotateZ(Helper.Direction_To_Angles(dir));
    }
    private void ExecuteShooting (Enums.Direction dir)
    {
        // Moves the ray origin half a unit down and left of the transform; a player at (3, 4)
        // casts from (2.5, 3.5).
        Vector2 shootingOffsetedPosition = transform.GetPositionXY() - Vector2.one * 0.5f;
        // The mask has only the Mover layer bit set, and the ray reaches 32 units. Only the first
        // collider along the ray is returned, so one shot kills at most one mover.
        RaycastHit2D hit = Physics2D.Raycast(shootingOffsetedPosition, Helper.Direction_To_Vector2(dir), 32f, 1 << LayerMask.NameToLayer("Mover"));

        // A miss produces no bounce, shake or kill; only the recoil still plays.
        if (hit.collider != null)
        {
            InstantiateShotBouncePrefab(dir, hit.collider);
            OnEnemyDestroyed(hit.collider.gameObject);
        }
    }
    public void OnEnemyDestroyed (GameObject go_mover)
    {
        CameraShake.Instance.Small_Shake();
        go_mover.GetComponent<Mover.Model>().Get_Killed();
    }
    private void InstantiateShotBouncePrefab (Enums.Direction dir, Collider2D objectHit)
    {
        GameObject shotBounce = MoverPooler.Instance.GetInactiveShotBounce();

        shotBounce.SetPositionZ(-7);

        // The bounce sits 3.5 units from the hit object, on the side the shot came from, and is
        // turned to face along the shot. Diagonal directions match no case, so for them only the z
        // change above applies.
        switch (dir)
        {
        case Enums.Direction.Left:
            shotBounce.transform.RotateZ(180);
            shotBounce.SetPositionXY(objectHit.gameObject.GetPositionX() + 3.5f, objectHit.gameObject.GetPositionY());
            break;
        case Enums.Direction.Up:
            shotBounce.transform.RotateZ(90);
            shotBounce.SetPositionXY(objectHit.gameObject.GetPositionX(), objectHit.gameObject.GetPositionY() - 3.5f);
            break;
        case Enums.Direction.Right:
            shotBounce.transform.RotateZ(0);
            shotBounce.SetPositionXY(objectHit.gameObject.GetPositionX() - 3.5f, objectHit.gameObject.GetPositionY());
            break;
        case Enums.Direction.Down:
            shotBounce.transform.RotateZ(270);
            shotBounce.SetPositionXY(objectHit.gameObject.GetPositionX(), objectHit.gameObject.GetPositionY() + 3.5f);
            break;
        }
    }
    private void SetKnockBack (Enums.Direction shotDirection)
    {
        // Snapping back to the rest position before the new tween keeps the recoil from starting
        // at an already offset point.
        if (knockbackTween != null && knockbackTween.IsActive())
        {
            knockbackTween.Kill();
            transform.position = initialPosition;
        }

        // The recoil goes opposite to the shot: a Left shot from rest at (0, 0) targets (1.25, 0,
        // -7). Every listed case forces z to -7.
        Vector3 endPos = initialPosition;

        switch (shotDirection)
        {
        case Enums.Direction.Left:
            endPos = new Vector3(initialPosX + KNOCKBACK_OFFSET, initialPosY, -7);
            break;
        case Enums.Direction.Up:
            endPos = new Vector3(initialPosX, initialPosY - KNOCKBACK_OFFSET, -7);
            break;
        case Enums.Direction.Right:
            endPos = new Vector3(initialPosX - KNOCKBACK_OFFSET, initialPosY, -7);
            break;
        case Enums.Direction.Down:
            endPos = new Vector3(initialPosX, initialPosY + KNOCKBACK_OFFSET, -7);
            break;
        case Enums.Direction.LeftUp:
            endPos = new Vector3(initialPosX + KNOCKBACK_OFFSET, initialPosY - KNOCKBACK_OFFSET, -7);
            break;
        case Enums.Direction.UpRight:
            endPos = new Vector3(initialPosX - KNOCKBACK_OFFSET, initialPosY - KNOCKBACK_OFFSET, -7);
            break;
        case Enums.Direction.RightDown:
            endPos = new Vector3(initialPosX - KNOCKBACK_OFFSET, initialPosY + KNOCKBACK_OFFSET, -7);
            break;
        case Enums.Direction.DownLeft:
            endPos = new Vector3(initialPosX + KNOCKBACK_OFFSET, initialPosY + KNOCKBACK_OFFSET, -7);
            break;
        }

        // The move goes out in 0.075 s, then the second yoyo loop plays it back, so the player
        // returns to rest after 0.15 s in total.
        knockbackTween = transform.DOMove(endPos, 0.075f)
            .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.OutExpo);
    }
    
    /// <summary>
    /// One pulse runs as follows: a 0.05 s wait, scale 0.9 for 0.2 s, then 1.08 for 0.15 s, then 1,
    /// about 0.4 s overall. Only x and y are scaled; z is held at 1. Clearing the flag first and
    /// setting it last lets Update chain the next pulse right after this one ends.
    /// </summary>
    public IEnumerator AnimatePulse ()
    {
        readyToPulseAgain = false;
        yield return new WaitForSeconds(0.05f);

        Vector3 pulse = Vector3.one * firstPulseFactor;
        transform.localScale = new Vector3(pulse.x, pulse.y, 1f);
        yield return new WaitForSeconds(0.2f);

        pulse = Vector3.one * secondPulseFactor;
        transform.localScale = new Vector3(pulse.x, pulse.y, 1f);
        yield return new WaitForSeconds(0.15f);

        pulse = Vector3.one * thirdPulseFactor;
        transform.localScale = new Vector3(pulse.x, pulse.y, 1f);

        readyToPulseAgain = true;
        yield break;
    }
}
