/*
 * Keeps a table of numbered layers and turns screen-style coordinates into world positions and
 * scales for them. The screen is treated as 1280x720, with 640,360 as its centre. A layer is
 * either a textured plane, handled by ScriptModelData, or a message or select board, handled by
 * ScriptMsgWindow. Awake builds a child object that carries both helpers plus a camera and a spot
 * light, so it must run before any layer call. Plane calls check the layer's mode and skip, or
 * return 0 or empty, for a missing or wrong-mode layer. Message and select calls go straight to
 * ScriptMsgWindow. The layer number also acts as depth: getCamLayerZ gives higher layers a smaller
 * z, and one shared factor shrinks their positions and sizes to match.
 */
using UnityEngine;
using System.Collections.Generic;
using ANCHOR = ScriptHisyo.ANCHOR;

namespace lannolia
{
    /// <summary>
    /// Per-layer record kept in ScriptCGLayer.glayer under its layer number. Of its fields, only
    /// mode is read or written in this class.
    /// </summary>
    class layerkanri
    {
        public GameObject obj;	// モデルオブジェクト

        /// <summary>
        /// PLANE sends the mode-checked calls to ScriptModelData and MESWINDOW sends setXYZ and
        /// setScale to ScriptMsgWindow. With any other value those calls do nothing for the layer.
        /// </summary>
        public MODELMODE mode;	// モデルモード

        public int idx = -1;

        // ActionMacro
        public int macroid = -1;	// 登録されたアクション
    }

    /// <summary>
    /// レイヤー用オブジェ
    /// </summary>
    class ScriptCGLayer : ScriptTransition
    {
        private const string NOTEXFILE = "";
        private const int NOICHI = 999999999;

        /// <summary>
        /// Child object made in Awake. It holds the message window, model data, camera and light
        /// components that every later call works through.
        /// </summary>
        private GameObject me;
        private Camera mecam;
        private Light melight;

        /// <summary>
        /// レイヤーのリスト
        /// </summary>
        public Dictionary<int, layerkanri> glayer = new Dictionary<int, layerkanri>();

        /// <summary>
        /// Both helpers are fetched from me in Awake and stay null until then.
        /// </summary>
        private ScriptMsgWindow scriptmsgwindow;    //メッセージウィンドウ
        private ScriptModelData scriptmodeldata;    //モデルデータ

        /// <summary>
        /// fitCGLayer takes a plain int and compares it to these members cast to int. BOTH, or any
        /// number that matches neither WIDTH nor HEIGHT, leaves the size unchanged.
        /// </summary>
        public enum UNITE
        {
            BOTH,
            WIDTH,
            HEIGHT
        };

        #region メンバ変数

        /// <summary>
        /// 座標計算用の乗数
        /// </summary>
        /// <remarks>
        /// デフォルト値:16
        /// </remarks>
        private float layer_kankaku = 16;

        /// <summary>
        /// 座標計算用の乗数
        /// </summary>
        /// <remarks>
        /// デフォルト値:5
        /// </remarks>
        private int layer_bairitu = 5;


        #endregion

        public ScriptCGLayer()
        {
        }

        private void Awake()
        {
            // The new object is parented under this component's object, so it moves with it and is
            // destroyed with it.
            me = new GameObject();
            me.name = "ScriptCGLayer";
            me.transform.parent = gameObject.transform;

            //メッセージウィンドウ
            me.AddComponent<ScriptMsgWindow>();
            scriptmsgwindow = (ScriptMsgWindow)me.GetComponent(typeof(ScriptMsgWindow));

            //モデルデータ
            me.AddComponent<ScriptModelData>();
            scriptmodeldata = (ScriptModelData)me.GetComponent(typeof(ScriptModelData));

            //カメラを作る
            mecam = me.transform.gameObject.AddComponent<Camera>();
            // Depth-only clearing keeps the colour already drawn by cameras of lower depth, and
            // this camera draws on top of it. Depth 5 makes it render after cameras with a lower
            // depth value.
            mecam.clearFlags = CameraClearFlags.Depth;
            mecam.orthographic = false;
            // A culling mask of 1 is bit 0 alone, so the camera only renders objects on Unity
            // layer 0.
            mecam.cullingMask = 1;
            mecam.fieldOfView = 60.0f;
            mecam.nearClipPlane = 0.3f;
            mecam.farClipPlane = 3200.0f;
            mecam.depth = 5.0f;
            mecam.renderingPath = RenderingPath.UsePlayerSettings;
            mecam.useOcclusionCulling = false;
            mecam.hdr = false;
            // Orthographic sorting orders transparent objects by distance along the view direction
            // instead of by distance from the camera position.
            mecam.transparencySortMode = TransparencySortMode.Orthographic;

            //ライトを作る
            melight = me.transform.gameObject.AddComponent<Light>();
            melight.range = 6000.0f;
            melight.intensity = 2.0f;
            melight.spotAngle = 85;
            melight.type = LightType.Spot;


            // The finished camera is handed to ScriptController once all its settings are in
            // place.
            ScriptController.setCamera(ref mecam);
        }

        /// <summary>
        /// UNITYオブジェクトの取得
        /// </summary>
        public GameObject getMeObj()
        {
            return me;
        }

        /// <summary>
        /// ゲームカメラの有効化設定
        /// </summary>
        public void setActiveCamera(bool on)
        {
            mecam.enabled = on;
        }

        /// <summary>
        /// ゲームカメラの初期化
        /// </summary>
        public void initCamera()
        {
            mecam.rect = new Rect(0, 0, 1, 1);
        }

        /// <summary>
        /// ゲームカメラの取得
        /// </summary>
        public Camera getCamera()
        {
            return mecam;
        }

        /// <summary>
        /// ライトを有効化
        /// </summary>
        public void setActiveLight(bool on)
        {
            melight.enabled = on;
        }

        /// <summary>
        /// レイヤーを作る
        /// </summary>
        public void newLayer(int layer)
        {
            // A layer number that already exists is kept as it is, so a duplicate call is a no-op
            // and does not reset the layer's mode.
            if (glayer.ContainsKey(layer))
            {
                return;
            }

            layerkanri newone = new layerkanri();
            glayer.Add(layer, newone);
        }

        /// <summary>
        /// レイヤーを削除
        /// </summary>
        public void delLayer(int layer)
        {
            // Only the model data is told to delete, and the message window is not called here.
            // Dictionary.Remove on an absent key just returns false, so deleting a missing layer
            // does not throw.
            scriptmodeldata.delModel(layer);
            glayer.Remove(layer);
        }

        public bool isLayer(int layer)
        {
            return glayer.ContainsKey(layer);
        }

        /// <summary>
        /// レイヤー、ファイル名を指定してCGを読み込む
        /// </summary>
        public void loadLayer(int layer, string filename, string material = null)
        {
            // Deleting and then recreating gives the layer a fresh record, so a reload never keeps
            // the old mode.
            delLayer(layer);
            newLayer(layer);

            scriptmodeldata.newModel(layer, filename, material);

            // The mode is read back from the model data after loading. A result other than PLANE
            // makes later show, size and position calls skip this layer.
            glayer[layer].mode = scriptmodeldata.getModelMode(layer);
        }

        public void showLayer(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                // Message-board layers are not shown here; onCGLayerMesW does that for them.
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.showModel(layer);
                }
            }
        }

        public void hideLayer(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.hideModel(layer);
                }
            }
        }

        public void hideLayerAll()
        {
            // hideLayer never adds or removes keys, so looping over the live key collection is
            // allowed.
            foreach (int layer in glayer.Keys)
            {
                hideLayer(layer);
            }
        }

        public bool isVisible(int layer)
        {
            // A missing layer or a message-board layer reports false.
            bool ret = false;
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    ret = scriptmodeldata.isVisible(layer);
                }
            }
            return ret;
        }

        /// <summary>
        /// The new multipliers only affect later conversions. Layers already placed keep the
        /// positions and scales they were given.
        /// </summary>
        public void setCameraLayer(float kankaku, int bairitu)
        {
            layer_kankaku = kankaku;
            layer_bairitu = bairitu;
        }

        public float getCameraKankaku()
        {
            return layer_kankaku;
        }

        public float getCameraBairitu()
        {
            return layer_bairitu;
        }

        public float getCamLayerX(int layer, float x)
        {
            // The integer expression (1280 * bairitu) / 1280 is exactly bairitu, so x becomes
            // bairitu*(x-640) and the screen centre maps to 0. With bairitu 5, x=0 gives -3200.
            x = (1280 * layer_bairitu) / 1280 * (x - 640);
            // This factor equals getCamLayerZ(layer)/getCamLayerZ(0). With the defaults of 16 and
            // 5 it is 1 for layer 0 and about 0.9485 for layer 10, so x=0 ends at about -3035.
            // Near layer 194 it reaches 0 and then turns negative. A bairitu of 0 makes the float
            // division give infinity or NaN.
            x *= 1 - (layer / (6210f * (layer_bairitu * 10))) * layer_kankaku * 100;

            return x;
        }

        public float getCamLayerY(int layer, float y)
        {
            // Same as getCamLayerX, with 360 as the centre, so y=0 with bairitu 5 gives -1800
            // before the depth factor.
            y = (720 * layer_bairitu) / 720 * (y - 360);
            y *= 1 - (layer / (6210f * (layer_bairitu * 10))) * layer_kankaku * 100;

            return y;
        }

        public float getCamLayerZ(int layer)
        {
            // With the defaults this is 3105 - 16*layer, for example 3105 for layer 0 and 2945 for
            // layer 10.
            return 62.1f * (layer_bairitu * 10) - (layer) * layer_kankaku;
        }

        public float getCamLayerW(int layer, float w)
        {
            // A size in pixels becomes bairitu times its value, shrunk by the same depth factor as
            // positions. With the defaults, width 200 on layer 0 gives 1000, and on layer 10 about
            // 948.5.
            w *= layer_bairitu;
            w *= 1 - (layer / (6210f * (layer_bairitu * 10))) * layer_kankaku * 100;

            return w;
        }


        public float getCamLayerH(int layer, float h)
        {
            h *= layer_bairitu;
            h *= 1 - (layer / (6210f * (layer_bairitu * 10))) * layer_kankaku * 100;

            return h;
        }

        /// <summary>
        /// Places a picture file on a layer: load and show, scale from the texture size, then
        /// optionally shift by the anchor and position it. y is used as given here and is not
        /// flipped with 720 as in setCGLayerXY.
        /// </summary>
        public void showCGLayer(string filename, int layer, float x, float y, ANCHOR anchor, string material = null)
        {
            // Deleting first means an empty filename still clears the layer before returning.
            delLayer(layer);

            if (filename == string.Empty)
            {
                return;
            }

            // loadLayer deletes and recreates again, so the earlier delLayer does not leave the
            // record missing.
            loadLayer(layer, filename, material);
            showLayer(layer);

            float tex_width = getTexWidth(layer);
            float tex_height = getTexHeight(layer);

            // 伸縮は先頭に実施
            float new_w = getCamLayerW(layer, tex_width);
            float new_h = getCamLayerH(layer, tex_height);
            // The scale comes from the texture's own pixel size. A layer that did not load as
            // PLANE reads 0x0 and the scale call is skipped for it.
            setScale(layer, new_w, new_h);

            // NONE stops here, so the layer is scaled but never positioned by this method.
            if (anchor == ANCHOR.NONE)
            {
                return;
            }

            // LOWER_CENTER and MIDDLE_CENTER subtract from x and y. For a 200x100 texture,
            // LOWER_CENTER takes 100 from x and 100 from y, and MIDDLE_CENTER takes 100 and 50.
            // UPPER_LEFT and every other anchor leave the coordinates as given.
            if (anchor == ANCHOR.LOWER_CENTER)
            {
                x -= getTexWidth(layer) / 2;
                y -= getTexHeight(layer);
            }
            //左上の場合はそのまま
            if (anchor == ANCHOR.UPPER_LEFT)
            {
            }
            //画面中央の場合はずらす
            if (anchor == ANCHOR.MIDDLE_CENTER)
            {
                x -= getTexWidth(layer) / 2;
                y -= getTexHeight(layer) / 2;
            }

            float new_x = getCamLayerX(layer, x);
            float new_y = getCamLayerY(layer, y);
            float new_z = getCamLayerZ(layer);
            // Position is set before the resize call that follows. Passing the texture's own size
            // makes that resize add zero offset, so the position stays.
            setXYZ(layer, new_x, new_y, new_z);

            // 伸縮処理
            resizeCGLayer(layer, tex_width, tex_height);
        }

        /// <summary>
        /// CGレイヤーの表示
        /// </summary>
        /// <remarks>
        /// x,yの値は1e+9fに設定される
        /// </remarks>
        public void showCGLayer(string filename, int layer)
        {
            // ANCHOR.NONE makes the other overload return before x and y are used, so these
            // coordinates never reach the position math.
            showCGLayer(filename, layer, NOICHI, NOICHI, ANCHOR.NONE);
        }

        public void showRectLayer(int layer, float x, float y, float w, float h)
        {
            // An existing layer is only hidden, not deleted, and fillRect then reuses it.
            if (glayer.ContainsKey(layer))
            {
                hideLayer(layer);
            }

            // fillRect creates a PLANE layer when the number is unused. If the layer is a message
            // board, nothing is filled and the sizes below read 0.
            fillRect(layer, (int)w, (int)h);

            // The requested w and h are replaced by the texture size the model reports after
            // filling.
            w = getTexWidth(layer);
            h = getTexHeight(layer);
            float new_w = getCamLayerW(layer, w);
            float new_h = getCamLayerH(layer, h);

            setScale(layer, new_w, new_h);

            // The top-down y is flipped to a bottom-up one using the texture height. For example,
            // y=100 with height 200 gives 720-100-200 = 420.
            y = 720 - y - getTexHeight(layer);

            float new_x = getCamLayerX(layer, x);
            float new_y = getCamLayerY(layer, y);
            setXYZ(layer, new_x, new_y, getCamLayerZ(layer));
        }

        /// <summary>
        /// レイヤーのファイル名取得
        /// </summary>
        public string getCGLayerFilename(int layer)
        {
            // The picture's own name, without its folder. A missing layer gives an empty string.
            return getName(layer);
        }

        /// <summary>
        /// レイヤーのCGをフィットィングする
        /// </summary>
        public void fitCGLayer(int layer, int unite)
        {
            // Only the texture size is used here, not any earlier resize. A missing or non-plane
            // layer reads 0, which makes n infinite and the sizes NaN.
            float width = getTexWidth(layer);
            float height = getTexHeight(layer);

            //縦に合わせる
            if (unite == (int)UNITE.HEIGHT)
            {
                // Scales both sides by one factor so the height becomes 720, keeping the aspect.
                // An 800x600 texture gets n=1.2 and becomes 960x720. WIDTH works the same way
                // toward 1280.
                float n = 720.0f / height;
                width *= n;
                height *= n;
            }
            //横に合わせる
            else if (unite == (int)UNITE.WIDTH)
            {
                float n = 1280.0f / width;
                width *= n;
                height *= n;
            }

            resizeCGLayer(layer, width, height);
        }

        /// <summary>
        /// CGレイヤーのサイズ変更
        /// </summary>
        public void resizeCGLayer(int layer, float width, float height)
        {
            // The old scale is recomputed from the texture size, not read back from the model.
            // Each call therefore offsets relative to the unresized picture, not to the previous
            // resize.
            float tex_width = getTexWidth(layer);
            float tex_height = getTexHeight(layer);
            float scale_w = getCamLayerW(layer, tex_width);
            float scale_h = getCamLayerH(layer, tex_height);

            tex_width = width;
            tex_height = height;
            float new_w = getCamLayerW(layer, tex_width);
            float new_h = getCamLayerH(layer, tex_height);
            setScale(layer, new_w, new_h);

            // x shifts by half the scale change and y by all of it. With the defaults on layer 0,
            // a 200x100 texture has scale 1000x500. Resizing to 100x50 gives 500x250, so x grows
            // by 250 and y by 250.
            float new_x = getX(layer) + (scale_w - new_w) / 2;
            float new_y = getY(layer) + (scale_h - new_h);
            setXY(layer, new_x, new_y);
        }

        public void resizeCGLayer(int layer, float hiritu)
        {
            // The ratio multiplies the texture size, so 0.5 on a 200x100 texture asks
            // resizeCGLayer for 100x50.
            float width = getTexWidth(layer);
            float height = getTexHeight(layer);
            width *= hiritu;
            height *= hiritu;
            resizeCGLayer(layer, width, height);

        }

        /// <summary>
        /// CGレイヤーの座標を変更
        /// </summary>
        public void setCGLayerXY(int layer, float x, float y)
        {
            // Top-down y is flipped with the texture height as in showRectLayer, then converted. z
            // is left unchanged because only setXY is called.
            y = 720 - y - getTexHeight(layer);

            float new_x = getCamLayerX(layer, x);
            float new_y = getCamLayerY(layer, y);
            setXY(layer, new_x, new_y);
        }

        /// <summary>
        /// メッセージボードの作成
        /// </summary>
        public void setRectMesW(int layer, float x, float y, float w, float h)
        {
            // The mode must be MESWINDOW before setScale, because setScale routes by mode; that is
            // what sends the scale to the message window.
            newLayer(layer);
            glayer[layer].mode = MODELMODE.MESWINDOW;	// メッセージボード処理中にしておく

            // The window receives the raw pixel rectangle first. Scale and position are converted
            // afterwards.
            scriptmsgwindow.setRectMesW(layer, x, y, w, h);

            float new_x;
            float new_w = getCamLayerW(layer, w);
            float new_h = getCamLayerH(layer, h);
            setScale(layer, new_w, new_h);

            // y is lowered by h without the 720 flip, so y=500 and h=200 give 300, which on layer
            // 0 with bairitu 5 converts to 5*(300-360) = -300.
            y = (0 - h) + y;
            new_x = getCamLayerX(layer, x);
            float new_y = getCamLayerY(layer, y);
            float new_z = getCamLayerZ(layer);
            scriptmsgwindow.setXYZ(layer, new_x, new_y, new_z);
        }

        /// <summary>
        /// 文字リスト消去
        /// </summary>
        public void clearMesW(int layer)
        {
            scriptmsgwindow.clearMesW(layer);
        }

        /// <summary>
        /// 文字列を登録
        /// </summary>
        /// <param name="layer">レイヤー</param>
        /// <param name="moji">文字列</param>
        /// <param name="decoid">デコレーションID</param>
        /// <param name="rubi">ルビ</param>
        public void addMesW(int layer, string moji, int decoid, string rubi)
        {
            scriptmsgwindow.addMesW(layer, moji, decoid, rubi);
        }

        /// <summary>
        /// 文字の色設定
        /// </summary>
        public void setFontColor(int layer, float r, float g, float b, float a)
        {
            scriptmsgwindow.setFontColor(layer, r, g, b, a);
        }


        /// <summary>
        /// 文字の色設定
        /// </summary>
        public void setFontColor(int layer, float r, float g, float b)
        {
            setFontColor(layer, r, g, b, 1.0f);
        }

        /// <summary>
        /// 文字の大きさを設定
        /// </summary>
        public void setFontSize(int layer, int size)
        {
            // The point size is multiplied by the same bairitu as positions, so 24 becomes 120
            // with the default of 5.
            size *= layer_bairitu;
            scriptmsgwindow.setFontSize(layer, size);
        }

        public void setFontShadow(int layer, bool shadow)
        {
            scriptmsgwindow.setFontShadow(layer, shadow);
        }

        /// <summary>
        /// すでに追加されているテキストの文字数を返す
        /// </summary>
        public int getAddTextLenMesW(int layer)
        {
            return scriptmsgwindow.getAddTextLenMesW(layer);
        }

        /// <summary>
        /// 一括表示
        /// </summary>
        public void drawAllMesW(int layer)
        {
            scriptmsgwindow.drawAllMesW(layer);
        }

        // メッセージボード非表示
        public void offCGLayerMesW(int layer)
        {
            scriptmsgwindow.offCGLayerMesW(layer);
        }

        // メッセージボード表示
        public void onCGLayerMesW(int layer)
        {
            scriptmsgwindow.onCGLayerMesW(layer);
        }

        /// <summary>
        /// アイコンの読み込み
        /// </summary>
        public void setIconMesW(int layer, string filename, float x, float y, float w, float h)
        {
            // The layer becomes a message board even when the filename is empty and no icon is
            // loaded.
            newLayer(layer);
            glayer[layer].mode = MODELMODE.MESWINDOW;	// メッセージボード処理中にしておく

            if (filename == string.Empty)
            {
                return;
            }

            scriptmsgwindow.newIcon(layer, filename, x, y, w, h);
        }

        public void newSelect(int layer)
        {
            scriptmsgwindow.newSelect(layer);
            // The select board's scale is a fixed value here, not derived from bairitu or the
            // layer's depth.
            scriptmsgwindow.setScale(layer, 138.744f, 138.744f);
        }

        public int newSelect()
        {
            return scriptmsgwindow.newSelect();
        }
        public void delSelect(int layer)
        {
            scriptmsgwindow.delSelect(layer);
        }

        /// <summary>
        /// セレクトボードが動いているか
        /// </summary>
        public bool getSelectActive(int layer)
        {
            return scriptmsgwindow.getSelectActive(layer);
        }

        /// <summary>
        /// SelectBaseのX,Y座標をセット
        /// </summary>
        public void setSelectBaseXY(int layer, float x, float y)
        {
            // HSP座標系を Unity 座標系に変換
            y = 720 - y - getTexHeight(layer);

            float new_x = getCamLayerX(layer, x);
            float new_y = getCamLayerY(layer, y);
            scriptmsgwindow.setSelectBaseXY(layer, new_x, new_y);
        }

        public void addSelectMsg(int layer, string txt, float x, float y)
        {
            scriptmsgwindow.addSelectMsg(layer, txt, x, y);
        }

        public void addSelectBtn(int layer, int buttonid, string txt, float x, float y, float w, float h)
        {
            // セレクトボード引き伸ばしデフォルト値 138.744f

            float new_x = (0.1f + (x * 0.022523437f));
            // Buttons use their own linear mapping rather than getCamLayerX and getCamLayerY. x=0
            // gives 0.1 and x=1280 gives about 28.93. y=720 gives 13.73 and y=0 gives about 29.96.
            // z is passed as 0.
            float new_y = (15.48f + ((720 - y) * 0.022541666f)) - 1.75f;

            scriptmsgwindow.addSelectBtn(layer, buttonid, txt, new_x, new_y, 0, w, h);
        }

        public void addSelectBtn(int layer, string txt)
        {
            scriptmsgwindow.addSelectBtn(layer, txt);
        }

        /// <summary>
        /// 追加されているボタンの数を返す
        /// </summary>
        public int countSelectBtn(int layer)
        {
            return scriptmsgwindow.countSelectBtn(layer);
        }

        /// <summary>
        /// セレクトボードのカーソルを動かせるか
        /// </summary>
        public void waitSelect(int layer, bool cursor=true)
        {
            scriptmsgwindow.waitSelect(layer, cursor);
        }

        public int getSelectBtn(int layer)
        {
            return scriptmsgwindow.getSelectBtn(layer);
        }

        public void resetSelectBtn(int layer)
        {
            scriptmsgwindow.resetSelectBtn(layer);
        }

        public void pauseSelectBtn(int layer)
        {
            scriptmsgwindow.pauseSelectBtn(layer);
        }

        public void newPlane(int planeid, GameObject obj)
        {
        }

        public void setColor(int layer, float col_r, float col_g, float col_b, float col_a)
        {
            // Colour changes only reach PLANE layers. Other layers keep their colour without any
            // error.
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.setColor(layer, col_r, col_g, col_b, col_a);
                }
            }
        }

        public float getA(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getA(layer);
                }
            }
            return 0;
        }

        public void setA(int layer, float col_a)
        {
            // Red, green and blue are read back so only alpha changes. For a layer that is missing
            // or not a plane they read 0, and setColor then does nothing.
            setColor(layer, getR(layer), getG(layer), getB(layer), col_a);
        }

        private float getR(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getR(layer);
                }
            }
            return 0;
        }

        private float getG(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getG(layer);
                }
            }
            return 0;
        }

        private float getB(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getB(layer);
                }
            }
            return 0;
        }

        /// <summary>
        /// The texture sizes are ints. A missing or non-plane layer gives 0, which the size and
        /// anchor math above then uses as is.
        /// </summary>
        public int getTexWidth(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getTexWidth(layer);
                }
            }
            return 0;
        }


        public int getTexHeight(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getTexHeight(layer);
                }
            }
            return 0;
        }

        public void fillRect(int layer, int w, int h)
        {
            // A new layer is created as a PLANE with an empty model, so the fill below applies to
            // it. An existing message-board layer is left untouched.
            if (!glayer.ContainsKey(layer))
            {
                newLayer(layer);
                glayer[layer].mode = MODELMODE.PLANE;

                scriptmodeldata.newModel(layer);
            }

            if (glayer[layer].mode == MODELMODE.PLANE)
            {
                scriptmodeldata.fillRect(layer, w, h);
            }
        }

        public void setXYZ(int layer, float pos_x, float pos_y, float pos_z)
        {
            // Of the position setters, only this one also serves message-board layers.
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.setXYZ(layer, pos_x, pos_y, pos_z);
                }
                else if (glayer[layer].mode == MODELMODE.MESWINDOW)
                {
                    scriptmsgwindow.setXYZ(layer, pos_x, pos_y, pos_z);
                }
            }
        }

        public void setXY(int layer, float pos_x, float pos_y)
        {
            // Only PLANE layers move. A message board must use setXYZ.
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.setXY(layer, pos_x, pos_y);
                }
            }
        }

        /// <summary>
        /// getX and getY return 0 for a missing or non-plane layer. resizeCGLayer would then offset
        /// from 0.
        /// </summary>
        public float getX(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getX(layer);
                }
            }
            return 0;
        }

        public float getY(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getY(layer);
                }
            }
            return 0;
        }

        public void setScale(int layer, float scale_x, float scale_y)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.setScale(layer, scale_x, scale_y);
                }
                else if (glayer[layer].mode == MODELMODE.MESWINDOW)
                {
                    scriptmsgwindow.setScale(layer, scale_x, scale_y);
                }
            }
        }

        /// <summary>
        /// A message-board layer also gives an empty string, the same as a missing one.
        /// </summary>
        public string getName(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    return scriptmodeldata.getName(layer);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Colliders are only added to PLANE layers.
        /// </summary>
        public void newCollider(int layer)
        {
            if (glayer.ContainsKey(layer))
            {
                if (glayer[layer].mode == MODELMODE.PLANE)
                {
                    scriptmodeldata.newCollider(layer);
                }
            }
        }
    }
}
