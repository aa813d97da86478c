/*
 * Pools mover and shot-bounce objects so callers reuse them rather than creating new ones. Awake
 * fills both lists from existing children, so every Get or Set call must come after it. A mover
 * counts as free by its Inactive state, and a bounce counts as free when it is inactive in the
 * hierarchy. When none is free, one is instantiated from the prefab and added to the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoverPooler : MonoBehaviour
{
    static MoverPooler instance;
    public static MoverPooler Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject pfbMover;
    public Transform shotBouncesContainer;
    public GameObject pfbShotBounce;
   
    List<Mover.Model> moverList;
    List<GameObject> shotBouncesList;

    /// <summary>
    /// Parking position for released or newly created objects.
    /// </summary>
    Vector3 initialPosition;

    void Awake()
    {
        instance = this;

        initialPosition = new Vector3(-1500, 80, -4);

        GetInitialMovers();
        GetInitialShotBounces();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every direct child of this object must carry a Mover.Model, or the state assignment fails on
    /// a null component.
    /// </summary>
    void GetInitialMovers()
    {
        moverList = new List<Mover.Model>();

        foreach (Transform childTransform in transform)
        {
            Mover.Model moverModel = childTransform.gameObject.GetComponent<Mover.Model>();
            moverModel.state = Enums.MoverState.Inactive;
            moverList.Add(moverModel);
        }
    }

    void GetInitialShotBounces()
    {
        shotBouncesList = new List<GameObject>();

        foreach (Transform childTransform in shotBouncesContainer)
        {
            GameObject goBounce = childTransform.gameObject;
            goBounce.SetActive(false);
            shotBouncesList.Add(goBounce);
        }
    }

    /// <summary>
    /// Returns the first Inactive mover in list order, without changing its state. The caller must
    /// move it out of Inactive, or the next call returns the same object.
    /// </summary>
    public GameObject GetInactiveMover()
    {
        GameObject goInactiveMover = null;

        foreach (Mover.Model moverModel in moverList)
        {
            if (moverModel.state == Enums.MoverState.Inactive)
            {
                goInactiveMover = moverModel.gameObject;
                break;
            }
        }

        // The pool grows by one here. Clones stay in the list for reuse.
        if (goInactiveMover == null)
        {
            goInactiveMover = Instantiate(pfbMover);
            goInactiveMover.GetComponent<Mover.Model>().state = Enums.MoverState.Inactive;
            goInactiveMover.transform.position = initialPosition;
            goInactiveMover.transform.parent = transform;
            goInactiveMover.name = "Clone";
            moverList.Add(goInactiveMover.GetComponent<Mover.Model>());
        }

        return goInactiveMover;
    }

    /// <summary>
    /// A bounce whose container is disabled also reads as inactive in the hierarchy.
    /// </summary>
    public GameObject GetInactiveShotBounce()
    {
        GameObject goBounce = null;

        foreach (GameObject gameObject in shotBouncesList)
        {
            if (!gameObject.activeInHierarchy)
            {
                goBounce = gameObject;
                break;
            }
        
        }

        if (goBounce == null)
        {
            goBounce = Instantiate(pfbShotBounce);
            goBounce.transform.position = initialPosition;
            goBounce.transform.parent = shotBouncesContainer;
            shotBouncesList.Add(goBounce);
        }

        // Unlike movers, the bounce is handed out already enabled, with its animation trigger
        // fired.
        goBounce.SetActive(true);
        Animator animator = goBounce.GetComponent<Animator>();
        animator.SetTrigger("isActive");

        return goBounce;
    }

    /// <summary>
    /// Clears isDead so a reused mover starts alive.
    /// </summary>
    public void SetMoverToInactive(Mover.Model m)
    {
        m.state = Enums.MoverState.Inactive;
        m.isDead = false;
        m.transform.position = initialPosition;
    }

    public void SetShotBounceToInactive(GameObject goBounce)
    {
        goBounce.SetActive(false);
        goBounce.transform.position = initialPosition;
    }

    /// <summary>
    /// Compares by reference, so m keeps its state. Passing null resets every mover.
    /// </summary>
    public void SetAllMoversToInactiveExceptFor(Mover.Model m)
    {
        foreach(Mover.Model model in moverList)
        {
            if(model != m)
            {
                SetMoverToInactive(model);
            }
        }
    }

    public GameObject GetMover()
    {
        return null;
    }
}
