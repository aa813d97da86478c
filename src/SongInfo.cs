/*
 * Holds a song's location and whether it is an MP3.
 */
using UnityEngine;
using UnityEngine.UI;
using NAudio.Wave;
using DG.Tweening;

public class SongInfo
{
    public string songURL;
    public bool isMP3;
}
