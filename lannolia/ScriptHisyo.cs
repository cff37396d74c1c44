/*
 * A persistent MonoBehaviour logs system and screen details on Awake and, on Start, runs
 * startPlugins, which with the current flags loads the scene named title. It also stores a game
 * mode number and its argument string for other code to read back. In the lannolia namespace,
 * ScriptAudioSource keeps sound slots keyed by an integer id. Each slot is a child object with an
 * AudioSource, registered through the inherited newObj, and its id is translated to that base
 * index before each inherited call.
 */
using UnityEngine;

using System.Collections.Generic;

using lannolia;

class ScriptHisyo : MonoBehaviour
{
    /// <summary>
    /// ScriptCGLayer.showCGLayer only acts on NONE, LOWER_CENTER and MIDDLE_CENTER. Every other
    /// member leaves its coordinates unchanged.
    /// </summary>
    public enum ANCHOR
    {
        NONE,
        LOWER_LEFT,
        LOWER_CENTER,
        LOWER_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_CENTER,
        MIDDLE_RIGHT,
        UPPER_LEFT,
        UPPER_CENTER,
        UPPER_RIGHT
    };

    /// <summary>
    /// A separate copy of ScriptCGLayer.UNITE with the same member order, so the values 0, 1 and 2
    /// match what fitCGLayer compares.
    /// </summary>
    public enum UNITE
    {
        BOTH,
        WIDTH,
        HEIGHT
    };

    private GameObject modelobj = null;

    public const string KUGIRI = "\t";

    // ゲームモード
    public const int GAMEMODE_NONE = 0;

    public const int GAMEMODE_SYSMENU = 1;

    public const int GAMEMODE_LEVEL1 = 2;

    public const int GAMEMODE_TOWNMAP = 3;

    public const int GAMEMODE_MINIGAME1 = 4;

    /// <summary>
    /// These flags are private and not serialized, so only these initializers decide which branches
    /// of startPlugins run.
    /// </summary>
    private bool ON_ScriptLevel1 = false;
    private bool ON_ScriptLevel2 = true;    // layerオブジェクトの生成があるため注意
    private bool ON_ScriptLevel3 = false;

    /// <summary>
    /// gGamemode and gHikisu are written only by setGameMode and read by the two getters.
    /// switchGameMode does not touch them.
    /// </summary>
    private int gGamemode = GAMEMODE_NONE;
    private string gHikisu = null;

    private int gobj = 0;

    private MeshRenderer gmeshrenderer;

    // =============== 初期化と起動 ===============
    private void startPlugins()
    {
        // With the flags as set, only the second branch runs, so no component is added to modelobj
        // here.
        if (ON_ScriptLevel1)
        {
            modelobj.AddComponent<ScriptLevel1>();
        }

        if (ON_ScriptLevel2)
        {
            // Loading by name replaces the current scene. This object survives only because Awake
            // has already called DontDestroyOnLoad.
            Application.LoadLevel("title");
        }

        if (ON_ScriptLevel3)
        {
            modelobj.AddComponent<ScriptLevel3>();
        }
    }

    /// <summary>
    /// The values are stored as given, with no check against the GAMEMODE constants.
    /// </summary>
    public void setGameMode(int gamemode, string hikisu)
    {
        gGamemode = gamemode;
        gHikisu = hikisu;
    }

    public void switchGameMode(int gamemode, string hikisu)
    {
        // ゲームモード切替
        // ※現在各レベルはそれぞれ独立しているので使わない
    }

    public int getGameMode()
    {
        return gGamemode;
    }

    public string getGAmeModeHikisu()
    {
        return gHikisu;
    }

    public void saveGameData(int num)
    {
    }

    public void loadGameData(int num)
    {
    }

    public void initGameData()
    {
    }

    // =============== 処理関数 ===============

    private void Awake()
    {
        // This must run before Start's scene load, or this object would be destroyed along with
        // the scene.
        DontDestroyOnLoad(transform.gameObject);
        // Localisation is set up first, before the cursor settings and logging.
        ScriptLocalize.init();

        // The cursor is unlocked and shown when the object starts.
        Screen.lockCursor = false;
        Cursor.visible = true;

        // Number and bool values are turned into text by appending them to string.Empty before
        // each log line.
        string str = SystemInfo.operatingSystem;
        Debug.Log("operatingSystem:" + str);
        str = SystemInfo.processorType;
        Debug.Log("processorType:" + str);
        str = string.Empty + SystemInfo.processorCount;
        Debug.Log("processorCount:" + str);
        str = string.Empty + SystemInfo.systemMemorySize;
        Debug.Log("systemMemorySize:" + str);
        str = string.Empty + SystemInfo.graphicsMemorySize;
        Debug.Log("graphicsMemorySize:" + str);
        str = SystemInfo.graphicsDeviceName;
        Debug.Log("graphicsDeviceName:" + str);
        str = SystemInfo.graphicsDeviceVendor;
        Debug.Log("graphicsDeviceVendor:" + str);
        str = string.Empty + SystemInfo.graphicsDeviceID;
        Debug.Log("graphicsDeviceID:" + str);
        str = string.Empty + SystemInfo.graphicsDeviceVendorID;
        Debug.Log("graphicsDeviceVendorID:" + str);
        str = SystemInfo.graphicsDeviceVersion;
        Debug.Log("graphicsDeviceVersion:" + str);
        str = string.Empty + SystemInfo.graphicsShaderLevel;
        Debug.Log("graphicsShaderLevel:" + str);
        str = string.Empty + SystemInfo.graphicsPixelFillrate;
        Debug.Log("graphicsPixelFillrate:" + str);
        str = string.Empty + SystemInfo.supportsShadows;
        Debug.Log("supportsShadows:" + str);
        str = string.Empty + SystemInfo.supportsRenderTextures;
        Debug.Log("supportsRenderTextures:" + str);
        str = string.Empty + SystemInfo.supportsImageEffects;
        Debug.Log("supportsImageEffects:" + str);
        str = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("deviceUniqueIdentifier:" + str);
        str = SystemInfo.deviceModel;
        Debug.Log("deviceModel:" + str);
        Debug.Log("maxTextureSize:" + SystemInfo.maxTextureSize);

        // Logs every resolution the screen reports, one line each with its refresh rate.
        Resolution[] res = Screen.resolutions;
        foreach( Resolution r in res )
        {
        	Debug.Log(r.width+"x"+r.height+" "+r.refreshRate+"Hz");
        }

        str = string.Empty + Screen.width;
        Debug.Log("WindowWidth:" + str);
        str = string.Empty + Screen.height;
        Debug.Log("WindowHeight:" + str);
        Debug.Log("Screen.dpi:" + Screen.dpi);
    }

    // Use this for initialization
    void Start()
    {
        if (Camera.main)
        {
        }

        // Start runs after Awake, so the persistence and logging are done before a scene load can
        // happen.
        startPlugins();
    }

    // Update is called once per frame
    void Update()
    {

    }
}

namespace lannolia
{
    /// <summary>
    /// One sound slot: the base object index from newObj and the GameObject it refers to.
    /// </summary>
    class audiokanri
    {
        public GameObject obj;
        public int idx;

        // SOUND
        public int macroid = -1;
    }

    /// <summary>
    /// Sound ids are this class's own keys. Each one maps to a base index, and the position, scale
    /// and name calls translate through getIdx.
    /// </summary>
    class ScriptAudioSource : ScriptTransition
    {
        /// <summary>
        /// Keys are sound ids and values hold the base index and object for each id.
        /// </summary>
        public Dictionary<int, audiokanri> gaudio = new Dictionary<int, audiokanri>();

        public ScriptAudioSource()
        {
        }

        public void setListener(GameObject obj)
        {
            ScriptAudioListener.setObj(obj);
        }

        public GameObject getListener()
        {
            return ScriptAudioListener.getObj();
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id that has no slot; getObj
        /// and setVolume index the same way.
        /// </summary>
        public int getObjIdx(int sndid)
        {
            return gaudio[sndid].idx;
        }

        public GameObject getObj(int sndid)
        {
            return gaudio[sndid].obj;
        }

        public int getNewSoundID()
        {
            // Picks the smallest non-negative id not in use, so with ids 0, 1 and 3 taken it
            // returns 2, and creates that slot before returning.
            int sndid = 0;
            for (; gaudio.ContainsKey(sndid); sndid++ )
            {}
            newSound(sndid);
            return sndid;
        }

        public void newSound(int sndid)
        {
            // An existing id is kept, so a second call does not add a second object.
            if (gaudio.ContainsKey(sndid))
            {
                return;
            }

            audiokanri newone = new audiokanri();

            // The object is made through the base registry and then fetched back by its index, so
            // the base and this table share it.
            newone.idx = newObj();
            newone.obj = base.getObj(newone.idx);
            // The sound object is parented under this component's object.
            newone.obj.transform.parent = gameObject.transform;

            newone.obj.AddComponent<AudioSource>();

            gaudio.Add(sndid, newone);
        }

        public void playSound(int sndid, string filename, bool loop)
        {
            if (gaudio.ContainsKey(sndid))
            {
            }
            else
            {
                // An unknown id gets a new slot, so playSound never indexes a missing key.
                newSound(sndid);
            }
            // The clip is loaded and started before loop is set and before the base object is
            // activated.
            setClip(sndid, filename);
            setLoop(sndid, loop);
            setActive(gaudio[sndid].idx, true);
        }

        public void setVolume(int sndid, float volume)
        {
            AudioSource audio = gaudio[sndid].obj.GetComponent<AudioSource>();
            audio.volume = volume;
        }

        public void stopSound(int sndid)
        {
            setActive(gaudio[sndid].idx, false);
        }

        public void stopSoundAll()
        {
            // stopSound does not change the keys, so looping over the live key collection is
            // allowed.
            foreach (int sndid in gaudio.Keys)
            {
                stopSound(sndid);
            }
        }

        private void setClip(int sndid, string clipname)
        {
            AudioSource audio = gaudio[sndid].obj.GetComponent<AudioSource>();
            // Resources.Load with the as cast gives null when no asset of that name loads as an
            // AudioClip.
            audio.clip = Resources.Load(clipname) as AudioClip;
            audio.Play();
            // The clip name is stored as the base object's name, which is what findName later
            // searches.
            setName(gaudio[sndid].idx, clipname);

            // Unused assets are released after every clip change.
            Resources.UnloadUnusedAssets();
        }

        private void setLoop(int sndid, bool flag)
        {
            AudioSource audio = gaudio[sndid].obj.GetComponent<AudioSource>();
            audio.loop = flag;
        }

        private int getIdx(int myidx)
        {
            // An unknown id gives -1, and that value is passed on unchanged by the wrappers below.
            if (!gaudio.ContainsKey(myidx))
            {
                return -1;
            }

            return gaudio[myidx].idx;
        }

        public int findName(string name)
        {
            int origin = -1;
            int ret = -1;

            // The base lookup returns a base index, and the loop maps it back to the first sound
            // id holding that index. ret stays -1 when no slot matches.
            origin = base.findName(name);

            foreach (int sndid in gaudio.Keys)
            {
                if (origin == gaudio[sndid].idx)
                {
                    ret = sndid;
                    break;
                }
            }

            return ret;
        }

        public void setXYZ(int myidx, float pos_x, float pos_y, float pos_z)
        {
            base.setXYZ(getIdx(myidx), pos_x, pos_y, pos_z);
        }

        public void setXY(int myidx, float pos_x, float pos_y)
        {
            base.setXY(getIdx(myidx), pos_x, pos_y);
        }

        public float getX(int myidx)
        {
            return base.getX(getIdx(myidx));
        }

        public float getY(int myidx)
        {
            return base.getY(getIdx(myidx));
        }

        public float getZ(int myidx)
        {
            return base.getZ(getIdx(myidx));
        }

        public void setScale(int myidx, float scale_x, float scale_y)
        {
            base.setScale(getIdx(myidx), scale_x, scale_y);
        }

        public float getScaleX(int myidx)
        {
            return base.getScaleX(getIdx(myidx));
        }

        public float getScaleY(int myidx)
        {
            return base.getScaleY(getIdx(myidx));
        }

        public string getName(int myidx)
        {
            int idx = getIdx(myidx);
            // Unlike the other wrappers, an unknown id returns null here instead of passing -1 to
            // the base.
            if (idx < 0)
            {
                return null;
            }

            return base.getName(idx);
        }
    }
}
