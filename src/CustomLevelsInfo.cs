/*
 * Finds custom level files for the level-selection screen. StartLoadingLevels builds two parallel
 * lists, one of bare file names and one of full paths, and both getters index them with the same
 * number. Initialize must run after StartLoadingLevels, because it reads the list count to size
 * the screen row. Two coroutines load a song file from the levels folder into the audio source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;

public class CustomLevelsInfo : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach it from their Start.
	/// </summary>
	public static CustomLevelsInfo instance;
  public int currentScreen;
  public int numberOfCustomLevels;
  public AudioSource compAudio;
  private List<string> customLevelList;
  private List<string> customLevelListWithFullPath;

  private string pathLevels;


  void Awake()
  {
    instance = this;
  }


  public void StartLoadingLevels()
  {
    // The lists are recreated on each call, so loading again does not duplicate entries.
    customLevelList = new List<string>();
    customLevelListWithFullPath = new List<string>();
    LoadLevels();
  }


  public void Initialize()
  {
    CustomScreen.Instance.SetScreens(customLevelList.Count);
  }


  void LoadLevels()
  {
    // Only desktop builds scan a folder; elsewhere both lists stay empty and the count is 0.
    if(Overlord.Instance.isDesktop)
    {
      string documents = Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
      string baseGamePath = Path.Combine(documents,"selnovan");
      string baseVersionPath = Path.Combine(baseGamePath,"64.0");
      pathLevels = Path.Combine(baseVersionPath,"levels");

      Debug.Log(pathLevels);
      // A levels folder that does not exist yet holds no levels.
      if (!Directory.Exists(pathLevels))
      {
        return;
      }
      // Each match adds one entry to both lists at the same index, which keeps the name and path
      // lists aligned.
      foreach (string sFile in Directory.GetFiles(pathLevels,"*.json"))
      {
        Debug.Log(sFile);
        customLevelList.Add(Path.GetFileNameWithoutExtension(sFile));
        customLevelListWithFullPath.Add(sFile);
      }

    }
  }


  IEnumerator WaitForSongLoading()
  {
    WWW audioLoader = new WWW("file:///" + Path.Combine(pathLevels, "song.ogg"));

    // Polls once per frame until the request finishes, logging its progress.
    while(!audioLoader.isDone)
    {
      Debug.Log(audioLoader.progress);
      yield return null;
    }

    compAudio.clip = audioLoader.GetAudioClipCompressed(false);
    compAudio.Play();
  }



  IEnumerator WaitForMP3SongLoading()
  {
    WWW audioLoader = new WWW("file:///" + Path.Combine(pathLevels, "song.mp3"));

    while(!audioLoader.isDone)
    {
      Debug.Log(audioLoader.progress);
      yield return null;
    }


    // Desktop builds decode the raw MP3 bytes through NAudioPlayer; other builds ask WWW for a
    // compressed clip.
    if(Overlord.Instance.isDesktop)
    {
      compAudio.clip = NAudioPlayer.FromMp3Data(audioLoader.bytes);
    }

    else
    {
      compAudio.clip = audioLoader.GetAudioClipCompressed(false);
    }

    compAudio.Play();
  }


	// Update is called once per frame
	void Update ()
  {

  }


  /// <summary>
  /// Index 0 is the first file found; callers pass the screen number minus 1.
  /// </summary>
  public string GetCustomLevelName(int index)
  {
    return customLevelList[index];
  }

  public string GetCustomLevelNameWithFullPath(int index)
  {
    return customLevelListWithFullPath[index];
  }
}
