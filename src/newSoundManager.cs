/*
 * Central audio player that loads four named clip sets from Resources. It plays background music,
 * a second music layer, periodic ambient effects and queued sound effects. It also blends
 * AudioMixer snapshots to mute or switch those layers. Each play request finds a clip by name in
 * one set, falls back to the paired set, and acts only while the matching BGM or SE toggle is on.
 * The toggles are read from and written to PlayerPrefs, and an ad event turns both off and later
 * restores them through Update. Snapshot changes move the previous target into slot 1 and blend
 * fully to the new one in slot 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

/// <summary>
/// Values also serve as keys into the clips dictionary; Awake fills all four, from the sound/SE,
/// SE_preload, BGM and BGM_preload folders.
/// </summary>
public enum soundManger_clipState {
  SE, //そのままロードすると時間かかるsouce
  SE_PRELOAD, //プリロード済みのsouce
  BGM, //そのままロードすると時間かかるsouce
  BGM_PRELOAD,  //プリロード済みのsouce
}


public class soundManager : MonoBehaviour {

  /// <summary>
  /// Order matters: getSnapShot casts the value to an index into the inspector snapShot array, so
  /// that array needs at least four entries in this order.
  /// </summary>
  public enum snapShotState {
    all,
    all_off,
    bgm_off,
    bgm2_on,
  }

  /// <summary>
  /// PlayerPrefs keys that store 1 for on and 0 for off; Awake treats a missing key as on.
  /// </summary>
  private static readonly string bgmPrfx = "bgmDirection";
  private static readonly string sePrfx = "seDirection";
  private static readonly string defaultBgmName = "default_forest";

  /// <summary>
  /// Loads every clip under one Resources folder and maps each clip name to its array position, so
  /// that lookups go by name.
  /// </summary>
  public class audioClips {
    public AudioClip[] clips;
    public Dictionary<string,int> index = new Dictionary<string, int>(); 
    //Resouces 以下のファイルを名前から引けるように保存
    // _souces で番号探すのめんどいので
    // データ探してから番号取得してアクセスするように
    public audioClips(string resouceFolderName) {
      clips = Resources.LoadAll<AudioClip>(resouceFolderName);
      if (clips == null) {
        Debug.LogError(resouceFolderName+ "というファイル名はResoucesに存在しないよ");
      }
      // When two clips share a name, the later index overwrites the earlier one.
      for (var i = 0; i < clips.Length; i++) {
        index[clips[i].name] = i;
      }
    }

    public int lenth() {
      return clips.Length;
    }

    public bool hasName(string souceName) {
      return index.ContainsKey(souceName);
    }

    /// <summary>
    /// Returns null rather than throwing for an unknown name; getBgm and PlaySe rely on this to try
    /// the paired set.
    /// </summary>
    public AudioClip getSouce(string souceName) {
      if (!index.ContainsKey(souceName)) {
        return null;
      }else {
        return clips[index[souceName]];
      }
    }
  }

  public static soundManager instance { get; private set; }
  public AudioMixer Mixer;
  public AudioMixerSnapshot[] snapShot;

  public AudioSource bgmSource;
  public AudioSource bgmEffect;
  public AudioSource bgmSource2;
  //一部のSEでループになってる以外すべて単発
  public AudioSource[] seSources;

  public string[] bgmEffectSouceName;
  /// <summary>
  /// Slot 0 holds the target snapshot and slot 1 the previous one; with weights 1 and 0, the mixer
  /// ends fully on slot 0 once the transition time has passed.
  /// </summary>
  private AudioMixerSnapshot[] currentSnapshots = new AudioMixerSnapshot[2];
  private float[] directionWeights = new float[] { 1.0f, 0.0f };
  private string currentBgm = string.Empty;
  private string nowPlayBgm2 = string.Empty;
  private Coroutine playBgm2Coroutine;
  private Coroutine playEffectCoroutine;
  /// <summary>
  /// Interval between random ambient effects in bgmEffectLoop; the same instance is reused on every
  /// cycle.
  /// </summary>
  private WaitForSeconds bgmEffectWaitTime = new WaitForSeconds(14f);

  /// <summary>
  /// Pending SE clips, taken from the front; each pass of the PlaySe coroutine starts at most one
  /// of them.
  /// </summary>
  private List<AudioClip> seQueue = new List<AudioClip>();
  public Dictionary<int,audioClips> clips = new Dictionary<int, audioClips>();
  public readonly int special_bgm_story = 20;
  public readonly int special_bgm_end_pageCount = 33;
  public readonly int special_bgm_change_pageCount = 63;


  private bool isLoopSeCorutine;
  private bool stopAllSoundForAdmob = false;
  private bool startAllSoundForAdmob = false;
  private bool admobBgm;
  private bool admobSe;

  public bool onBgm { get; private set; }
  public bool onSe { get; private set; }


  public void setClips(soundManger_clipState type, string folderName) {
    clips[(int)type] = new audioClips(folderName);
  }

  /// <summary>
  /// Throws KeyNotFoundException if that set was never loaded with setClips.
  /// </summary>
  public audioClips getClips(soundManger_clipState type) {
    return clips[(int)type];
  }

  /// <summary>
  /// Keeps the first instance as the singleton and destroys any later copy before it loads
  /// anything. The admob subscription below needs admobManager.instance to exist already.
  /// </summary>
  private void Awake() {
    if (instance == null) {
      instance = this;
    } else if (instance != this) {
      Destroy(gameObject);
      return;
    }

    setClips(soundManger_clipState.SE, "sound/SE");
    setClips(soundManger_clipState.SE_PRELOAD, "sound/SE_preload");
    setClips(soundManger_clipState.BGM, "sound/BGM");
    setClips(soundManger_clipState.BGM_PRELOAD, "sound/BGM_preload");

    if (PlayerPrefs.HasKey(bgmPrfx)) {
      onBgm = PlayerPrefs.GetInt(bgmPrfx) == 1;
    } else {
      onBgm = true;
    }

    if (PlayerPrefs.HasKey(sePrfx)) {
      onSe = PlayerPrefs.GetInt(sePrfx) == 1;
    } else {
      onSe = true;
    }

    // Seeds slot 0 so that the first snapshot transition has a previous snapshot to move into slot
    // 1.
    currentSnapshots[0] = onBgm ? getSnapShot(snapShotState.all) : getSnapShot(snapShotState.bgm_off);
    currentBgm = defaultBgmName;
    // When BGM is off, getBgm returns null and nothing starts here.
    PlayBgm(defaultBgmName, soundManger_clipState.BGM_PRELOAD);
    admobManager.instance.admobEvent.AddListener(admobEvent);
    StartCoroutine(bgmEffectLoop());
  }

  /// <summary>
  /// Applies the flags set by admobEvent on the next frame. On open it remembers both toggles and
  /// turns them off; on close it restores the remembered values. Both paths go through
  /// snapShotDirection, so the values are also written to PlayerPrefs.
  /// </summary>
  void Update() {
    if (stopAllSoundForAdmob) {
      admobBgm = onBgm;
      admobSe = onSe;
      if (admobBgm) onBgm = false;
      if (admobSe) onSe = false;
      snapShotDirection(onSe, onBgm);
      stopAllSoundForAdmob = false;
    }
    if (startAllSoundForAdmob) {
      snapShotDirection(admobSe, admobBgm);
      startAllSoundForAdmob = false;
    }
  }

  /// <summary>
  /// Only the video and all ad types react: opened requests silence, closed requests a restore, and
  /// any other state is ignored.
  /// </summary>
  private void admobEvent(admob_type type,admob_state state){
    if ((type == admob_type.video && state == admob_state.opened) || (type == admob_type.all && state == admob_state.opened)) {
      stopAllSoundForAdmob = true;
    } else if ((type == admob_type.video && state == admob_state.closed) || (type == admob_type.all && state == admob_state.closed)) {
      startAllSoundForAdmob = true;
    }
  }

  public void Play(string name, soundManger_clipState state) {
    if (state == soundManger_clipState.BGM || state == soundManger_clipState.BGM_PRELOAD ) {
      PlayBgm(name,state);
    } else if (state == soundManger_clipState.SE || state == soundManger_clipState.SE_PRELOAD) {
      PlaySe(name, state);
    }
  }

  /// <summary>
  /// Every 14 seconds, while BGM is on, plays a random name from bgmEffectSouceName out of the
  /// non-preload BGM set; integer Random.Range excludes its upper bound, so it yields indexes 0 to
  /// Length-1.
  /// </summary>
  IEnumerator bgmEffectLoop() {
    while (true) {
      yield return bgmEffectWaitTime;
      if (onBgm) PlayBgmEffect(bgmEffectSouceName[Random.Range(0, bgmEffectSouceName.Length)], soundManger_clipState.BGM);
    }
  }

  #region BGM

  /// <summary>
  /// Does nothing if a clip with that name is already assigned to bgmSource, playing or not, or if
  /// getBgm finds nothing. Switching to any track other than the default also stops the ambient
  /// effect.
  /// </summary>
  public void PlayBgm(string name, soundManger_clipState state) {
    if (bgmSource.clip != null && bgmSource.clip.name == name)return;
    var clip = getBgm(name, state);
    if (clip == null) return;
    if (defaultBgmName != name) StopBgmEffect();

    bgmSource.Stop();
    bgmSource.clip = clip;
    bgmSource.Play();
    currentBgm = bgmSource.clip.name;
  }

  /// <summary>
  /// Looks in the requested set, then in the paired BGM set. The fallback logs an error naming the
  /// other set whether or not it finds the clip. Returns null without logging when BGM is off.
  /// </summary>
  public AudioClip getBgm(string name,soundManger_clipState state) {
    if (!onBgm) return null;
    AudioClip clip = getClips(state).getSouce(name);
    if (clip == null) {
      clip = getClips(state == soundManger_clipState.BGM ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM).getSouce(name);
      Debug.LogError(((state == soundManger_clipState.BGM ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM).ToString() + " 用のサウンドを参照してるよ"));
    }
    if (clip == null) {
      Debug.LogError(( name + " は " + state.ToString() + " にないよ"));
    }
    return clip;
  }

  /// <summary>
  /// Unloads the clip's audio data and clears currentBgm; it does nothing when no clip is assigned.
  /// </summary>
  public void StopBgm() {
    if (bgmSource.clip == null) return;
    bgmSource.Stop();
    bgmSource.clip.UnloadAudioData();
    bgmSource.clip = null;
    currentBgm = string.Empty;
  }

  #endregion

  #region BGM2

  /// <summary>
  /// Plays a second music layer on bgmSource2 and blends the mixer to the bgm2_on snapshot over one
  /// second.
  /// </summary>
  public void PlayBgm2(string name, soundManger_clipState state) {
    var clip = getBgm(name, state);
    if (clip == null) return;
    // Cancels a pending StopBgm2 teardown and clears the source, so the requested clip is always
    // restarted below.
    if (playBgm2Coroutine != null) {
      StopCoroutine(playBgm2Coroutine);
      nowPlayBgm2 = string.Empty;
      bgmSource2.clip = null;
      playBgm2Coroutine = null;
    }
    // Calling again with the name already playing keeps playback running and only reapplies the
    // snapshot.
    if (nowPlayBgm2 != name) {
      if (bgmSource2.clip != null) bgmSource2.Stop();
      bgmSource2.clip = clip;
      bgmSource2.Play();
    }

    PlayBgm2Direction(true,1);
    nowPlayBgm2 = name;
  }

  /// <summary>
  /// Fades to the all snapshot over 3 seconds, then stops and unloads the clip; calling PlayBgm2
  /// during the fade cancels this.
  /// </summary>
  public void StopBgm2() {
    var time = 3f;
    PlayBgm2Direction(false, time);
    playBgm2Coroutine = StartCoroutine(delay(time, () => {
      nowPlayBgm2 = string.Empty;
      if (bgmSource2.clip != null) {
        bgmSource2.Stop();
        bgmSource2.clip.UnloadAudioData();
      }
      bgmSource2.clip = null;
      playBgm2Coroutine = null;
    }));
  }

  #endregion

  /// <summary>
  /// Example: with slot 0 holding all, turning on moves all into slot 1 and bgm2_on into slot 0.
  /// Weights 1 and 0 then blend fully to bgm2_on over changeSpeed seconds.
  /// </summary>
  private void PlayBgm2Direction(bool isOn,float changeSpeed = 1.0f) {
    currentSnapshots[1] = currentSnapshots[0];
    if (isOn) {
      currentSnapshots[0] = getSnapShot(snapShotState.bgm2_on);
    } else{
      currentSnapshots[0] = getSnapShot(snapShotState.all);
    }
    Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, changeSpeed);
  }

  #region BGM再生中のエフェクト

  //エフェクトは再生開始時にメモリに入って再生終了したらメモリから削除
  public void PlayBgmEffect(string name, soundManger_clipState state) {
    AudioClip clip = getBgm(name, state);
    // Requesting the clip already assigned to bgmEffect does nothing.
    if (bgmEffect.clip == clip || clip == null) return;
    // Cancels the previous effect's unload callback so that it cannot clear the new clip.
    if (playEffectCoroutine != null) StopCoroutine(playEffectCoroutine);
    bgmEffect.Stop();
    bgmEffect.clip = clip;
    // Only clips from the non-preload BGM set are unloaded and cleared when they finish; preload
    // clips stay assigned.
    if (state == soundManger_clipState.BGM) {
      playEffectCoroutine = StartCoroutine(delay(bgmEffect.clip.length, ()=> {
        bgmEffect.clip.UnloadAudioData();
        bgmEffect.clip = null;
      }));
    }
    bgmEffect.Play();
  }

  public void StopBgmEffect() {
    bgmEffect.Stop();
    if (bgmEffect.clip != null) bgmEffect.clip.UnloadAudioData();
    bgmEffect.clip = null;
    if (playEffectCoroutine != null) StopCoroutine(playEffectCoroutine);
    playEffectCoroutine = null;
  }

  #endregion

  #region SE

  /// <summary>
  /// Resolves the clip as getBgm does, trying the paired SE set and logging on fallback, then
  /// queues it; a clip found in neither set is logged and dropped.
  /// </summary>
  public void PlaySe(string name, soundManger_clipState state) {
    if (!onSe) return; 
    AudioClip clip = getClips(state).getSouce(name);
    if (clip == null) {
      clip = getClips(state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.SE_PRELOAD).getSouce(name);
      Debug.LogError(((state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.SE_PRELOAD).ToString() + " 用のサウンドを参照してるよ"));
    }
    if (clip == null) {
      Debug.LogError((name + " は " + state.ToString() + " にないよ"));
      return;
    }
    seQueue.Add(clip);

    // Only one queue coroutine runs at a time. StartCoroutine runs it at once, up to its first
    // yield, inside this call.
    if(isLoopSeCorutine)return;
    isLoopSeCorutine = true;
    StartCoroutine(PlaySe(state));
  }

  /// <summary>
  /// Each pass hands the front of the queue to the first source that is not playing. It stops once
  /// the queue is empty or SE is switched off, discarding anything left. Example: with every source
  /// busy, a queued clip is retried each frame until one source finishes.
  /// </summary>
  IEnumerator PlaySe(soundManger_clipState state) {
    while (true) {
      for (int i = 0; i < seSources.Length; i++)
      {
        if (seQueue.Count > 0 && !seSources[i].isPlaying)
        {
          seSources[i].clip = seQueue[0];
          // Only clips from the non-preload SE set have their audio data unloaded after their
          // length.
          if(getClips(soundManger_clipState.SE).getSouce(seSources[i].clip.name) == seSources[i].clip)
          StartCoroutine(delay(seSources[i].clip.length, () => { if (seSources[i].clip != null) seSources[i].clip.UnloadAudioData(); }));
          seSources[i].Play();
          seQueue.RemoveAt(0);
          break;
        }
      }
      if (seQueue.Count == 0 || !onSe)
      {
        seQueue.Clear();
        isLoopSeCorutine = false;
        yield break;
      }
      yield return null;
    }
  }

  /// <summary>
  /// Empties the queue and stops, unloads and clears every source that holds a clip; a running
  /// queue coroutine then ends on its next pass.
  /// </summary>
  public void StopAllSe() {
    seQueue.Clear();
    for (int i = 0; i < seSources.Length; i++){ 
      if (seSources[i].clip == null) continue;
      seSources[i].Stop();
      seSources[i].clip.UnloadAudioData();
      seSources[i].clip = null;
    }
  }

  /// <summary>
  /// Stops and unloads only the sources whose current clip has this name; queued copies stay in the
  /// queue.
  /// </summary>
  public void StopSe(string name) {
    for (int i = 0; i < seSources.Length; i++){
      if (seSources[i].clip == null || (seSources[i].clip != null && seSources[i].clip.name != name)) continue;
      seSources[i].Stop();
      seSources[i].clip.UnloadAudioData();
      seSources[i].clip = null;
    }
  }

  #endregion

  #region SnapShot

  /// <summary>
  /// Stores and persists both toggles. Turning BGM on replays currentBgm, taken from the preload
  /// set when it is the default track; turning SE off stops all sound effects. The mixer then moves
  /// to all when BGM is on and to bgm_off otherwise.
  /// </summary>
  public void snapShotDirection(bool onSe,bool onBgm) {
    this.onSe = onSe;
    this.onBgm = onBgm;
    if (onBgm) PlayBgm(currentBgm, currentBgm == defaultBgmName ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM); 
    if (!onSe) StopAllSe();
    _snapShotDirection(getSnapShot(snapShotState.bgm_off), onBgm);
    PlayerPrefs.SetInt(sePrfx, onSe ? 1 : 0);
    PlayerPrefs.SetInt(bgmPrfx, onBgm ? 1 : 0);
  }

  /// <summary>
  /// targesnapshots is used only when isOnBgm is false.
  /// </summary>
  private void _snapShotDirection(AudioMixerSnapshot targesnapshots, bool isOnBgm,float changeSpeed = 1.5f) {
    currentSnapshots[1] = currentSnapshots[0];
    if (isOnBgm) {
      currentSnapshots[0] = getSnapShot(snapShotState.all);
    } else {
      currentSnapshots[0] = targesnapshots;
    }
    Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, changeSpeed);
  }

  /// <summary>
  /// Indexes snapShot by the enum's position; see snapShotState.
  /// </summary>
  private AudioMixerSnapshot getSnapShot(snapShotState target) {
    return snapShot[(int)target];
  }

  #endregion

  /// <summary>
  /// Runs callBack after time seconds; stopping the coroutine earlier cancels the callback.
  /// </summary>
  IEnumerator delay(float time, System.Action callBack) {
    yield return new WaitForSeconds(time);
    callBack();
  }
}
