/*
 * Keeps two id-keyed registries on top of ScriptTransition: maps, each a parent object, and
 * models, each either an instantiated prefab, a textured plane held by ScriptPlane, or an entry
 * marked LIVE2D. showMap loads a tab-separated text asset and, for each usable cell, instantiates
 * a model, parents it to the map object and places it at x = column and z = -row, optionally
 * offset and rotated; cells starting with "s" start sounds through ScriptAudioSource instead. Most
 * per-model calls read the stored mode and route either to the base class with the stored object
 * index (MODELDATA) or to ScriptPlane with the model id itself (PLANE); other modes get no action.
 * Awake must run before any plane or sound call, since it creates both helper components. The
 * lines of the last map text loaded stay in txtdata for getCellData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


namespace lannolia
{
    internal class ScriptModelData : ScriptTransition
    {
        private const string KUGIRI = "\t";
        private const string KUGIRI2 = ",";
        private const string KUGIRI3 = ":";
        /// <summary>
        /// Per-map record: idx is the base-class object index of the map's parent object, obj is
        /// that object, name is the text asset last shown on it, and resourcepath is the prefix put
        /// before each cell name when its model is loaded.
        /// </summary>
        class mapkanri {
            public string name;
            public GameObject obj;
            public int idx;
            public string resourcepath;
        }
        /// <summary>
        /// Per-model record. idx and obj are set only on the MODELDATA paths; PLANE entries are
        /// addressed in ScriptPlane by the model id, not by idx. mode keeps the enum's default
        /// value until a loader sets it, and mapid stays -1 unless showMap placed the model.
        /// </summary>
        class modelkanri
        {
            public GameObject obj;
            public int idx;
            public MODELMODE mode;
            public int mapid = -1;
        }
        /// <summary>
        /// Keyed by a caller-chosen id or the first free id from getNewMapID.
        /// </summary>
        private Dictionary<int, mapkanri> gmap = new Dictionary<int, mapkanri>();
        /// <summary>
        /// Keyed by model id; getNewModelID hands out the lowest free key, so ids removed by
        /// delModel get reused.
        /// </summary>
        private Dictionary<int, modelkanri> gmodel = new Dictionary<int, modelkanri>();
         
        private ScriptPlane scriptplane;
        private ScriptAudioSource scriptaudiosource;
        /// <summary>
        /// Lines of the map text most recently loaded by showMap; replaced on each successful load
        /// and read by getCellData. It stays null until some map text loads.
        /// </summary>
        private string[] txtdata;

        public ScriptModelData()
        {
            
        }
        /// <summary>
        /// Adds the plane and audio helper components to this object and caches references to them
        /// for all later plane and sound calls.
        /// </summary>
        void Awake()
        {
            gameObject.AddComponent<ScriptPlane>();
            scriptplane = (ScriptPlane)transform.gameObject.transform.GetComponent(typeof(ScriptPlane));
            gameObject.AddComponent<ScriptAudioSource>();
            scriptaudiosource = (ScriptAudioSource)transform.gameObject.transform.GetComponent(typeof(ScriptAudioSource));
        }
        /// <summary>
        /// 新マップID取得
        /// </summary>
        /// <returns></returns>
        public int getNewMapID()
        {
            // Scans upward from 0 for the first unused key, so with maps 0, 1 and 3 present this
            // returns 2; the map is created at once, which reserves the id.
            int i = 0;
            while (gmap.ContainsKey(i)) i++;
            newMap(i);
            return i;
        }
        /// <summary>
        /// 新マップ
        /// </summary>
        /// <param name="mapid"></param>
        public void newMap(int mapid)
        {
            // An existing map id is left untouched, so calling newMap twice keeps the first parent
            // object and its record.
            if (gmap.ContainsKey(mapid)) return;
            mapkanri obj = new mapkanri();
            // The parent object is created through the base class; its index is kept so parenting
            // and positioning can go through base methods.
            obj.idx = newObj();
            obj.obj = getObj(obj.idx);
            // Temporary name such as "map2"; showMap renames the object to the text asset name.
            setName(obj.idx, "map" + mapid);
            gmap.Add(mapid, obj);
        }
        /// <summary>
        /// マップ表示
        /// </summary>
        /// <param name="mapid"></param>
        /// <param name="filename"></param>
        /// <param name="map_x"></param>
        /// <param name="map_y"></param>
        /// <param name="map_z"></param>
        public void showMap(int mapid, string resourcepath, string filename,float map_x,float map_y,float map_z)
        {
            TextAsset txt = null;
            int mojiretsu;
            int n;
            // newMap does nothing if the map exists, so showMap works both on an id from
            // getNewMapID and on an id never used before.
            newMap(mapid);
            gmap[mapid].resourcepath = resourcepath;
            gmap[mapid].name = filename;
            setName(gmap[mapid].idx, filename);

            // base.setXYZ is called explicitly because this class's own setXYZ takes a model id,
            // while the map is addressed by its object index.
            base.setXYZ(gmap[mapid].idx, map_x, map_y, map_z);       //map位置指定

            try
            {
                // If loading fails, txt stays null and the method returns before txtdata changes,
                // so getCellData keeps answering from the previous map's lines.
                txt = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
            }
            catch (Exception e)
            { }                    //テキスト読み込み
            if (txt == null) return;
            // CRLF endings are read as LF, so the last cell of each row keeps its asset name.
            txtdata = txt.text.Replace("\r\n", "\n").Split('\n');

            // Row n maps to z = -n and the tab-separated column index maps to x; for example the
            // cell in row 2, column 5 is given position (5, 0, -2).
            for (n = 0; n < txtdata.Length; n++)
            {
                string[] msgstr = txtdata[n].Split('\t');
                for (mojiretsu = 0; mojiretsu < msgstr.Length; mojiretsu++)
                {
                    // Empty cells, such as between two consecutive tabs, still use up a column
                    // index, so they leave gaps in the grid.
                    if (msgstr[mojiretsu].Length <= 0) continue;

                    string[] w = msgstr[mojiretsu].Split(',');
                    // A cell whose first comma field is exactly "ec" is skipped, whether or not it
                    // carries coordinates.
                    if (w[0] == "ec")
                    {                    //ecが先頭は無視
                        continue;
                    }
                    // A cell without a comma is used only if its name starts with w, j, s or d;
                    // any other name is ignored.
                    if (w.Length == 1)
                    {                    //","が無い場合はオブジェクト名から取得
                        if (msgstr[mojiretsu].IndexOf("w") == 0)
                        {                 //矩形ブロック作る場合
                            // The cell text is appended to the map's resourcepath, e.g. prefix
                            // "map/" and cell "w01" load "map/w01"; setModelData(string) takes the
                            // lowest free model id.
                            int modelid = setModelData(gmap[mapid].resourcepath + msgstr[mojiretsu]);
                            // A load that fails returns -1 and this cell is skipped, leaving the
                            // rest of the map to load.
                            if (modelid < 0) continue;
                            // parentA_childB works on base-class object indexes, so the map's idx
                            // and the model's idx are passed, not the ids.
                            parentA_childB(gmap[mapid].idx, gmodel[modelid].idx);
                            gmodel[modelid].mapid = mapid;
                            // This is the class's own setXYZ, which takes the model id and
                            // dispatches on its mode.
                            setXYZ(modelid, mojiretsu, 0, -n);
                        }
                        else if (msgstr[mojiretsu].IndexOf("j") == 0)
                        {            //侵入不可
                            // Same load, parent and place steps as the w branch.
                            int modelid = setModelData(gmap[mapid].resourcepath + msgstr[mojiretsu]);
                            if (modelid < 0) continue;
                            parentA_childB(gmap[mapid].idx, gmodel[modelid].idx);
                            gmodel[modelid].mapid = mapid;
                            setXYZ(modelid, mojiretsu, 0, -n);
                        }
                        else if (msgstr[mojiretsu].IndexOf("s") == 0)
                        {                 //別sakuraのサウンドオブジェクトを作る場合
                            bool loopsw;
                            // Names starting "s0" loop; any other name starting with s plays with
                            // the loop flag off.
                            if (msgstr[mojiretsu].IndexOf("s0") == 0)
                            {
                                loopsw = true;
                            }
                            else
                            {
                                loopsw = false;
                            }
                            // Sounds get their own id from ScriptAudioSource and are not recorded
                            // in gmodel, so delModel, hideModel and hideModelAll never reach them.
                            int soundid = scriptaudiosource.getNewSoundID();
                            scriptaudiosource.playSound(soundid, gmap[mapid].resourcepath + msgstr[mojiretsu], loopsw);   //loopSound
                            scriptaudiosource.setVolume(soundid, 1.0f);
                            // Parenting the sound to the map object lets setActiveMap switch it
                            // with the rest of the map.
                            parentA_childB(gmap[mapid].idx, scriptaudiosource.getObj(soundid));
                            scriptaudiosource.setXYZ(soundid, mojiretsu, 0, -n);
                        }
                        else if (msgstr[mojiretsu].IndexOf("d") == 0)
                        {         //NPCを作る場合
                            // Same load, parent and place steps as the w branch.
                            int modelid = setModelData(gmap[mapid].resourcepath + msgstr[mojiretsu]);
                            if (modelid < 0) continue;
                            parentA_childB(gmap[mapid].idx, gmodel[modelid].idx);
                            gmodel[modelid].mapid = mapid;
                            setXYZ(modelid, mojiretsu, 0, -n);
                        }
                    }
                    else if (w.Length == 4)
                    {                   //座標指定がある書式の場合
                        float x, y, z;
                        if (!float.TryParse(w[1], out x)) x = 0;
                        if (!float.TryParse(w[2], out y)) y = 0;
                        if (!float.TryParse(w[3], out z)) z = 0;
                        int modelid = setModelData(gmap[mapid].resourcepath + w[0]);
                        if (modelid < 0) continue;
                        parentA_childB(gmap[mapid].idx, gmodel[modelid].idx);
                        gmodel[modelid].mapid = mapid;
                        // The z offset is subtracted, matching rows that run toward negative z.
                        setXYZ(modelid, mojiretsu + x, 0 + y, -n - z);
                    }
                    else if (w.Length == 7)
                    {                    //座標％回転指定がある書式の場合
                        float x, y, z, rx, ry, rz;
                        if (!float.TryParse(w[1], out x)) x = 0;
                        if (!float.TryParse(w[2], out y)) y = 0;
                        if (!float.TryParse(w[3], out z)) z = 0;
                        int modelid = setModelData(gmap[mapid].resourcepath + w[0]);
                        if (modelid < 0) continue;
                        parentA_childB(gmap[mapid].idx, gmodel[modelid].idx);
                        gmodel[modelid].mapid = mapid;
                        setXYZ(modelid, mojiretsu + x, 0 + y, -n - z);
                        // Rotation fields that fail to parse keep the model's current angle, read
                        // after loading, whereas position fields fall back to 0.
                        if (!float.TryParse(w[4], out rx)) rx = getRotX(modelid);
                        if (!float.TryParse(w[5], out ry)) ry = getRotY(modelid);
                        if (!float.TryParse(w[6], out rz)) rz = getRotZ(modelid);
                        setRot(modelid, rx, ry, rz);
                    }
                }
            }
        }
        /// <summary>
        /// mapを表示/非表示
        /// </summary>
        /// <param name="mapid"></param>
        /// <param name="sw"></param>
        public void setActiveMap(int mapid,bool sw)
        {
            // Throws KeyNotFoundException for an unknown map id; deactivating the parent also
            // hides every model and sound parented to it by showMap.
            gmap[mapid].obj.SetActive(sw);
        }
        /// <summary>
        /// mapの特定座標にある文字を返す
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public string getCellData(int x,int z)
        {
            // x is the column and z the row, counted as in showMap over the last map text loaded;
            // a row past the end returns an empty string, and the row is split again on every
            // call.
            if (txtdata.Length <= z) return string.Empty;
            string[] s = txtdata[z].Split(new char[] { '\t' });
            if (s.Length <= x) return string.Empty;
            // Returns the raw cell text, including any ",dx,dy,dz" fields and "ec" cells that
            // showMap skipped.
            return s[x];
        }
        /// <summary>
        /// mapの特定座標にある文字を返す
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public string getCellData(int x,int y,int z)
        {
            // y is ignored; only column and row select the cell.
            return getCellData(x,z);
        }
        /// <summary>
        /// 新表示用モデル用ファイル名
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="pos_x"></param>
        /// <param name="pos_y"></param>
        /// <param name="pos_z"></param>
        /// <param name="rot_x"></param>
        /// <param name="rot_y"></param>
        /// <param name="rot_z"></param>
        /// <returns>新表示用ID</returns>
        public int showModelData(int modelid,string filename, float pos_x, float pos_y, float pos_z, float rot_x, float rot_y, float rot_z,float scale_x,float scale_y,float scale_z)
        {
            // A failed load returns -1 before any scaling; on success setScale dispatches on the
            // mode set by the load.
            if (setModelData(modelid, filename, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z) < 0) return -1;
            setScale(modelid, scale_x, scale_y, scale_z);
            return modelid;
        }
        public int showModelData(string filename, float pos_x, float pos_y, float pos_z, float rot_x, float rot_y, float rot_z, float scale_x, float scale_y, float scale_z)
        {
            // getNewModelID reserves the lowest free id, and setModelData then deletes and
            // recreates that entry before loading.
            int modelid = getNewModelID();
            return showModelData(modelid, filename, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z, scale_x, scale_y, scale_z);
        }
        /// <summary>
        /// 新表示用モデル用ファイル名
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="pos_x"></param>
        /// <param name="pos_y"></param>
        /// <param name="pos_z"></param>
        /// <param name="rot_x"></param>
        /// <param name="rot_y"></param>
        /// <param name="rot_z"></param>
        /// <returns>新表示用ID</returns>
        public int showModelData(int modelid, string filename, float pos_x, float pos_y, float pos_z, float rot_x, float rot_y, float rot_z)
        {
            // The caller's id is used as given, so any model already on it is replaced.
            return setModelData(modelid, filename, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z);
        }

        public int showModelData(string filename, float pos_x, float pos_y, float pos_z, float rot_x, float rot_y, float rot_z)
        {
            // The reserved id is passed on, so a failed load returns -1 while the id stays taken.
            int modelid = getNewModelID();
            return showModelData(modelid, filename, pos_x, pos_y, pos_z, rot_x, rot_y, rot_z);
        }
        /// <summary>
        /// 新表示用モデル用ファイル名
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="pos_x"></param>
        /// <param name="pos_y"></param>
        /// <param name="pos_z"></param>
        /// <returns>新表示用ID</returns>
        public int showModelData(int modelid, string filename, float pos_x, float pos_y, float pos_z)
        {
            // Forwards to the five-argument setModelData, which positions through the base class
            // after instantiating.
            return setModelData(modelid, filename, pos_x, pos_y, pos_z);
        }
        public int showModelData(string filename, float pos_x, float pos_y, float pos_z)
        {
            // Same reservation pattern as the other showModelData overloads that take no id.
            int modelid = getNewModelID();
            return showModelData(modelid, filename, pos_x, pos_y, pos_z);
        }

        /// <summary>
        /// ワーク管理-モデルデータサーバ
        /// </summary>
        /// <param name="filename">読み込み用ファイル名</param>
        /// <param name="pos_x">X座標</param>
        /// <param name="pos_y">Y座標</param>
        /// <param name="pos_z">Z座標</param>
        /// <param name="rot_x">X回転</param>
        /// <param name="rot_y">Y回転</param>
        /// <param name="rot_z">Z回転</param>
        /// <returns>ワーク管理ID</returns>
        public int setModelData(int modelid, string filename,float pos_x,float pos_y,float pos_z,float rot_x,float rot_y,float rot_z) {
            // A model already on this id is deleted first. The entry is reserved before loading, so
            // even when this returns -1 the id stays in gmodel with no object attached.
            delModel(modelid);
            newModel(modelid);
            try
            {
                int index;
                // A missing resource makes Instantiate throw, and an asset that is not a
                // GameObject fails the cast; both end in the catch and return -1.
                GameObject modeldata = (GameObject)GameObject.Instantiate(Resources.Load(filename), new Vector3(pos_x, pos_y, pos_z), Quaternion.Euler(rot_x, rot_y, rot_z));    //読み込み用ファイル名を指定
                // The new object is registered with the base class; the returned index is what
                // every later MODELDATA call uses.
                index = newObj(modeldata);
                gmodel[modelid].obj = modeldata;
                gmodel[modelid].idx = index;
                gmodel[modelid].mode = MODELMODE.MODELDATA;
                // The resource path becomes the object's name, which findName searches through the
                // base class.
                setName(gmodel[modelid].idx, filename);
                return modelid;
            }
            catch (Exception e)
            {
                return -1;
            }
        }
        /// <summary>
        /// Instantiates with the prefab's own position and rotation and then moves it through
        /// base.setXYZ by object index; the rotation is left as stored in the prefab.
        /// </summary>
        public int setModelData(int modelid, string filename, float pos_x, float pos_y, float pos_z)
        {
            delModel(modelid);
            newModel(modelid);
            try
            {
                int index;
                GameObject modeldata = (GameObject)GameObject.Instantiate(Resources.Load(filename));
                index = newObj(modeldata);
                gmodel[modelid].obj = modeldata;
                gmodel[modelid].idx = index;
                gmodel[modelid].mode = MODELMODE.MODELDATA;
                setName(gmodel[modelid].idx, filename);
                base.setXYZ(gmodel[modelid].idx, pos_x, pos_y, pos_z);
                return modelid;
            }
            catch (Exception e)
            {
                return -1;
            }
        }
        /// <summary>
        /// No placement is applied, so the object keeps the position and rotation stored in the
        /// prefab; showMap positions it afterward.
        /// </summary>
        public int setModelData(int modelid, string filename)
        {
            delModel(modelid);
            newModel(modelid);
            try
            {
                int index;
                GameObject modeldata = (GameObject)GameObject.Instantiate(Resources.Load(filename));
                index = newObj(modeldata);
                gmodel[modelid].obj = modeldata;
                gmodel[modelid].idx = index;
                gmodel[modelid].mode = MODELMODE.MODELDATA;
                setName(gmodel[modelid].idx, filename);
                return modelid;
            }
            catch (Exception e)
            {
                return -1;
            }
        }
        public int setModelData(string filename)
        {
            // The id is reserved before loading, so on failure it stays in gmodel with no object
            // attached.
            int modelid = getNewModelID();
            return setModelData(modelid, filename);
        }
        /// <summary>
        /// 新モデルID取得
        /// </summary>
        /// <returns>new modelid</returns>
        public int getNewModelID()
        {
            // Lowest free key; with ids 0 and 2 in use this returns 1. Adding an empty record at
            // once keeps a second call from handing out the same id.
            int i = 0;
            while (gmodel.ContainsKey(i)) i++;
            newModel(i);
            return i;
        }
        /// <summary>
        /// 新モデル作成
        /// </summary>
        /// <param name="modelid"></param>
        public void newModel(int modelid)
        {
            // An existing entry is kept as is, so this never resets a loaded model's fields.
            if (gmodel.ContainsKey(modelid)) return;
            modelkanri obj = new modelkanri();
            gmodel.Add(modelid, obj);
        }
        /// <summary>
        /// Registers an already existing GameObject under the given id, giving it a base-class
        /// index and MODELDATA mode.
        /// </summary>
        public void newModel(int modelid,GameObject obj)
        {
            newModel(modelid);
            gmodel[modelid].idx = newObj(obj);
            gmodel[modelid].mode = MODELMODE.MODELDATA;
            // obj is read back through getObj from the new index rather than taken from the
            // argument.
            gmodel[modelid].obj = getObj(gmodel[modelid].idx);
        }
        /// <summary>
        /// Takes the lowest free id and returns it so the caller can address the registered object.
        /// </summary>
        public int newModel(GameObject obj)
        {
            int modelid = getNewModelID();
            newModel(modelid, obj);
            return modelid;
        }
        /// <summary>
        /// Chooses the model kind by the exact runtime type of the loaded asset; subclasses of
        /// these types fall to the unknown branch.
        /// </summary>
        public void newModel(int modelid, string resourcefile, string material = null)
        {
            newModel(modelid);
            UnityEngine.Object o = Resources.Load(resourcefile);
            // A missing resource leaves an empty entry with the default mode, which most
            // dispatching methods then ignore.
            if (o == null) return;
            if (o.GetType() == typeof(Texture2D))
            {
                gmodel[modelid].mode = MODELMODE.PLANE;
                // The plane is stored in ScriptPlane under the same model id; material is passed
                // through and is null when omitted.
                scriptplane.newPlane(modelid, (Texture2D)o, material);
            }
            else if (o.GetType() == typeof(GameObject))
            {
                gmodel[modelid].mode = MODELMODE.MODELDATA;
                // The prefab is instantiated here, and newModel(int, GameObject) records its index
                // and object.
                newModel(modelid, (GameObject)GameObject.Instantiate(o));
            }
            else if (o.GetType() == typeof(TextAsset))
            {
                // A text asset whose name ends in ".moc" only marks the entry LIVE2D; no object is
                // created here, so the dispatching methods do nothing for it.
                if (o.name.EndsWith(".moc"))
                {
                    Debug.Log("Live2D=" + o.name);
                    gmodel[modelid].mode = MODELMODE.LIVE2D;
                }
                else
                {
                    Debug.Log("TextAsset unknown=" + o.GetType());
                }

            }
            else
            {
                Debug.Log("unknown=" + o.GetType());
            }
            // Runs after every load here, including failed or unknown ones, asking Unity to
            // release assets no longer referenced.
            Resources.UnloadUnusedAssets();
        }
        public void newModel(string resourcefile)
        {
            int modelid = getNewModelID();
            newModel(modelid, resourcefile);
        }
        /// <summary>
        /// モデル削除
        /// </summary>
        /// <param name="modelid"></param>
        public void delModel(int modelid)
        {
            // MODELDATA objects are deleted through the base class by idx, PLANE entries through
            // ScriptPlane by model id; LIVE2D and never-loaded entries only lose their record.
            if (gmodel.ContainsKey(modelid))
            {
                if (gmodel[modelid].mode == MODELMODE.MODELDATA)
                {
                    // obj is null when the load failed, so there is no base-class object to
                    // delete.
                    if (gmodel[modelid].obj != null)
                    {
                        delObj(gmodel[modelid].idx);
                        gmodel[modelid].obj = null;
                    }
                }
                else if (gmodel[modelid].mode == MODELMODE.PLANE)
                {
                    scriptplane.delPlane(modelid);
                }
            }
            // Remove on a missing key does nothing, so unknown ids are accepted.
            gmodel.Remove(modelid);
        }

        /// <summary>
        /// モデル表示
        /// </summary>
        /// <param name="modelid"></param>
        public void showModel(int modelid)
        {
            // Unknown ids are ignored without a message, and LIVE2D or never-loaded entries are
            // not affected.
            if (gmodel.ContainsKey(modelid))
            {
                if (gmodel[modelid].mode == MODELMODE.MODELDATA)
                {
                    setActive(gmodel[modelid].idx, true);
                }
                else if (gmodel[modelid].mode == MODELMODE.PLANE)
                {
                    scriptplane.showPlane(modelid);
                }
            }
        }
        /// <summary>
        /// モデル非表示
        /// </summary>
        /// <param name="modelid"></param>
        public void hideModel(int modelid)
        {
            // Mirrors showModel: only MODELDATA and PLANE entries react.
            if (gmodel.ContainsKey(modelid))
            {
                if (gmodel[modelid].mode == MODELMODE.MODELDATA)
                {
                    setActive(gmodel[modelid].idx, false);
                }
                else if (gmodel[modelid].mode == MODELMODE.PLANE)
                {
                    scriptplane.hidePlane(modelid);
                }
            }
        }
        public void hideModelAll()
        {
            // hideModel changes only visibility, not gmodel, so iterating the keys here does not
            // alter the collection; maps and sounds are not hidden.
            foreach (int i in gmodel.Keys)
            {
                hideModel(i);
            }
        }
        /// <summary>
        /// モデル表示状態取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public bool isVisible(int modelid)
        {
            // Returns false for unknown ids (after logging) and for modes other than MODELDATA and
            // PLANE.
            bool act = false;
            if (gmodel.ContainsKey(modelid))
            {
                if (gmodel[modelid].mode == MODELMODE.MODELDATA)
                {
                    act = getActive(gmodel[modelid].idx);
                }
                else if (gmodel[modelid].mode == MODELMODE.PLANE)
                {
                    act = scriptplane.isVisible(modelid);
                }
            }
            else
            {
                Debug.Log("modelid error:" + modelid);
            }
            return act;
        }
        /// <summary>
        /// モデルのモード取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public MODELMODE getModelMode(int modelid)
        {
            // Unlike isVisible, an unknown id throws KeyNotFoundException here.
            return gmodel[modelid].mode;
        }

        /// <summary>
        /// テクスチャ幅取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public int getTexWidth(int modelid)
        {
            // Goes to ScriptPlane without checking the mode, so the id must name a plane there.
            return scriptplane.getTexWidth(modelid);
        }
        /// <summary>
        /// テクスチャ高さ取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public int getTexHeight(int modelid)
        {
            return scriptplane.getTexHeight(modelid);
        }
        /// <summary>
        /// 色設定
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="col_r"></param>
        /// <param name="col_g"></param>
        /// <param name="col_b"></param>
        /// <param name="col_a"></param>
        public void setColor(int modelid, float col_r, float col_g, float col_b, float col_a)
        {
            // Always goes to ScriptPlane, whatever the model's mode.
            scriptplane.setColor(modelid, col_r, col_g, col_b, col_a);
        }
        /// <summary>
        /// A取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getA(int modelid)
        {
            return scriptplane.getA(modelid);
        }
        /// <summary>
        /// Aを設定
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="col_a"></param>
        public void setA(int modelid,float col_a)
        {
            // Reads the current RGB and writes it back with the new alpha; e.g. color (1, 0.5, 0,
            // 1) with setA 0.3 becomes (1, 0.5, 0, 0.3).
            setColor(modelid, getR(modelid), getG(modelid), getB(modelid), col_a);
        }
        /// <summary>
        /// R取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getR(int modelid)
        {
            return scriptplane.getR(modelid);
        }
        /// <summary>
        /// G取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getG(int modelid)
        {
            return scriptplane.getG(modelid);
        }
        /// <summary>
        /// B取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getB(int modelid)
        {
            return scriptplane.getB(modelid);
        }
        /// <summary>
        /// 白で矩形を作成
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void fillRect(int modelid,int w, int h)
        {
            // The plane is built in ScriptPlane first; the id must already be in gmodel, e.g. from
            // getNewModelID, or setting the mode throws.
            scriptplane.fillRect(modelid,w,h,null);
            gmodel[modelid].mode = MODELMODE.PLANE;
        }
        /// <summary>
        /// 内部IDへの変換
        /// </summary>
        /// <param name="myidx">model管理番号</param>
        /// <returns></returns>
        int getIdx(int myidx)
        {
            // Maps a model id to its base-class object index; only meaningful for MODELDATA
            // entries.
            return gmodel[myidx].idx;
        }
        /// <summary>
        /// 名前検索
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int findName(string name)
        {
            int idx;
            int modelid = -1;

            // The base lookup by name gives an object index, and a linear scan over gmodel finds
            // the model holding that index; -1 means no model entry matched.
            idx = base.findName(name);
            foreach (int cnt in gmodel.Keys)
            {
                if (idx == gmodel[cnt].idx)
                {
                    modelid = cnt;
                    break;
                }
            }
            return modelid;
        }
        /// <summary>
        /// オブジェクト表示座標XYZ
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="pos_x"></param>
        /// <param name="pos_y"></param>
        /// <param name="pos_z"></param>
        public void setXYZ(int modelid, float pos_x, float pos_y, float pos_z)
        {
            // Throws for an unknown id; modes other than MODELDATA and PLANE are left unchanged.
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setXYZ(gmodel[modelid].idx, pos_x, pos_y, pos_z);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setXYZ(modelid,pos_x,pos_y,pos_z);
            }
        }
        /// <summary>
        /// オブジェクト表示座標XY
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="pos_x"></param>
        /// <param name="pos_y"></param>
        public void setXY(int modelid, float pos_x, float pos_y)
        {
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setXY(gmodel[modelid].idx, pos_x, pos_y);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setXY(modelid,pos_x,pos_y);
            }
        }
        /// <summary>
        /// X座標取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getX(int modelid)
        {
            // 0 is returned for modes that neither branch handles.
            float ret = 0;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getX(gmodel[modelid].idx);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getX(modelid);
            }
            return ret;
        }
        /// <summary>
        /// Y座標取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getY(int modelid)
        {
            // 0 is returned for modes that neither branch handles.
            float ret = 0;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getY(gmodel[modelid].idx);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getY(modelid);
            }
            return ret;
        }
        /// <summary>
        /// Z座標取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getZ(int modelid)
        {
            // 0 is returned for modes that neither branch handles.
            float ret = 0;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getZ(gmodel[modelid].idx);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getZ(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 指定オブジェクトの表示サイズを設定する
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="scale_x"></param>
        /// <param name="scale_y"></param>
        public void setScale(int modelid, float scale_x, float scale_y)
        {
            // The two-value form scales only x and y; the base or ScriptPlane decides what happens
            // to z.
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setScale(gmodel[modelid].idx, scale_x, scale_y);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setScale(modelid,scale_x,scale_y);
            }
        }
        public void setScale(int modelid, float scale_x, float scale_y, float scale_z)
        {
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setScale(gmodel[modelid].idx, scale_x, scale_y, scale_z);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setScale(modelid, scale_x, scale_y, scale_z);
            }
        }
        /// <summary>
        /// 指定オブジェクトの表示サイズXを取得する
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getScaleX(int modelid)
        {
            // -1 is returned for modes that neither branch handles, so it can be told apart from a
            // real scale.
            float ret = -1;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getScaleX(gmodel[modelid].idx);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getScaleX(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 指定オブジェクトの表示サイズYを取得する
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getScaleY(int modelid)
        {
            // -1 is returned for modes that neither branch handles.
            float ret = -1;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getScaleY(gmodel[modelid].idx);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getScaleY(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 名前取得
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public string getName(int modelid)
        {
            // null is returned for modes that neither branch handles.
            string ret = null;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getName(gmodel[modelid].idx);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getName(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 指定オブジェクトの回転角度を設定する
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="rot_x"></param>
        /// <param name="rot_y"></param>
        /// <param name="rot_z"></param>
        public void setRot(int modelid, float rot_x, float rot_y, float rot_z)
        {
            // Angles are passed as given to the base class or ScriptPlane; other modes are left
            // unchanged.
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setRot(gmodel[modelid].idx,rot_x,rot_y,rot_z);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setRot(modelid,rot_x,rot_y,rot_z);
            }
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Xを設定する
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="rot_x"></param>
        public void setRotX(int modelid, float rot_x)
        {
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setRotX(gmodel[modelid].idx,rot_x);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setRotX(modelid,rot_x);
            }
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Yを設定する
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="rot_y"></param>
        public void setRotY(int modelid, float rot_y)
        {
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setRotY(gmodel[modelid].idx, rot_y);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setRotY(modelid,rot_y);
            }
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Zを設定する
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="rot_z"></param>
        public void setRotZ(int modelid, float rot_z)
        {
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                base.setRotZ(gmodel[modelid].idx, rot_z);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.setRotZ(modelid, rot_z);
            }
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Xを得る
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getRotX(int modelid)
        {
            // -1 is returned for modes that neither branch handles; note that showMap uses these
            // getters as fallbacks for rotation fields that fail to parse.
            float ret = -1;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getRotX(gmodel[modelid].idx);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getRotX(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Yを得る
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getRotY(int modelid)
        {
            // -1 is returned for modes that neither branch handles.
            float ret = -1;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getRotY(gmodel[modelid].idx);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getRotY(modelid);
            }
            return ret;
        }
        /// <summary>
        /// 指定オブジェクトの回転角度Zを得る
        /// </summary>
        /// <param name="modelid"></param>
        /// <returns></returns>
        public float getRotZ(int modelid)
        {
            // -1 is returned for modes that neither branch handles.
            float ret = -1;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.getRotZ(gmodel[modelid].idx);
            } else if (gmodel[modelid].mode == MODELMODE.PLANE) {
                ret = scriptplane.getRotZ(modelid);
            }
            return ret;
        }
        /// <summary>
        /// Colliderの設定
        /// </summary>
        /// <param name="modelid"></param>
        public void newCollider(int modelid)
        {
            // Only PLANE models get a collider through ScriptPlane; other modes are left
            // unchanged.
            if (gmodel[modelid].mode == MODELMODE.PLANE) {
                scriptplane.newCollider(modelid);
            }
        }

        /// <summary>
        /// トランジション設定
        /// </summary>
        /// <param name="execTime"></param>
        /// <param name="modelid"></param>
        /// <param name="tranmode"></param>
        /// <param name="insmode"></param>
        /// <param name="data"></param>
        /// <returns>トランジションID</returns>
        public int newTransition(float execTime, int modelid, TRANSITION_MODE tranmode, INSPECTOR_MODE insmode, float[] data)
        {    
            // Only MODELDATA models get a base-class transition on their object index; any other
            // mode returns 0 and nothing is scheduled.
            int ret = 0;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = base.newTransition(execTime, gmodel[modelid].idx, tranmode, insmode, data);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
            }
            return ret;
        }
        /// <summary>
        /// トランジション終了の確認
        /// </summary>
        /// <returns></returns>
        public bool getTransitionExec(int modelid, int tranid)
        {
            // modelid only selects the branch; the base looks up tranid by itself, and any mode
            // but MODELDATA returns false.
            bool ret = false;
            if (gmodel[modelid].mode == MODELMODE.MODELDATA) {
                ret = getTransitionExec(tranid);
            }
            else if (gmodel[modelid].mode == MODELMODE.PLANE) {
            }
            return ret;
        }
    }
}
