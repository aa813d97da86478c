/*
 * Records, in a public list, the time since start at each frame where any key went down.
 */
using UnityEngine;
using System.Collections.Generic;


public class Rythm : MonoBehaviour
{
  public List<float> inputTimes;
  private float timer;


  void Start ()
  {
    inputTimes = new List<float>();
  }


  void Update ()
  {
    timer += Time.deltaTime;
    if (Input.anyKeyDown)
    {
      inputTimes.Add(timer);
    }
  }
}
