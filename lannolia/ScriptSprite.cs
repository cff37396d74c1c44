/*
 * Keeps a table from sprite ids to records that pair a base-class handle with a GameObject, and
 * creates or removes hidden child objects under this component's GameObject. An object comes from
 * a loaded texture wrapped in a SpriteRenderer, from a GameObject the caller supplies, or from a
 * generated 8 x 8 grid mesh in fillRect. Each creation path first reserves the record, then fills
 * in idx and obj from the base class. The remaining methods turn a sprite id into its handle
 * through getIdx and forward to ScriptTransition. New objects start inactive, so a caller has to
 * call showSprite before anything is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    //スプライト管理クラス
    class ScriptSprite : ScriptTransition
    {
        /// <summary>
        /// Loaded by fillRect as the material of the generated mesh.
        /// </summary>
        private const string PLANEMAT = "system/spritemat";
        private const string NOTEXFILE = "";
        /// <summary>
        /// Maps each sprite id to its record. The record's idx is the base-class handle.
        /// </summary>
        Dictionary<int, spritekanri> gsprite = new Dictionary<int, spritekanri>();

        public ScriptSprite()
        {
        }

        /// <summary>
        /// Returns the smallest unused non-negative id and reserves it with an empty record right
        /// away.
        /// </summary>
        protected int getNewSpriteID()
        {
            // Linear scan from 0. With ids 0, 1 and 2 taken it stops at 3, so the cost grows with
            // the number of consecutive ids in use.
            int idx = 0;
            for (; gsprite.ContainsKey(idx); idx++) { ;}
            newSprite(idx);
            return idx;
        }


        protected void newSprite(int spriteid)
        {
            // An existing id is left untouched.
            if (gsprite.ContainsKey(spriteid)) { return; }
            gsprite.Add(spriteid, new spritekanri());
        }

        //新規生成
        public void newSprite( int spriteid, UnityEngine.Object obj )
        {
            // Reserves the record first, so the lines below can index gsprite[spriteid] directly.
            newSprite(spriteid);
            gsprite[spriteid].idx = base.newObj();
            gsprite[spriteid].obj = base.getObj(gsprite[spriteid].idx);
            gsprite[spriteid].obj.transform.parent = this.gameObject.transform;
            // setName and setActive are not redefined here, so they are the base-class methods and
            // take the handle in idx, not the sprite id.
            setName(gsprite[spriteid].idx, obj.name);
            setActive(gsprite[spriteid].idx, false);
            // Starts hidden, with a SpriteRenderer that shows the texture.
            Texture2D tex = (Texture2D)obj;
            // The cast throws InvalidCastException when the loaded object is not a Texture2D. The
            // rect covers the whole texture, and the pivot (0, 0) puts the sprite's origin at its
            // bottom-left corner.
            gsprite[spriteid].obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.0f, 0.0f));
        }
        public void newSprite(int spriteid, string filename)
        {
            // A missing resource creates nothing.
            UnityEngine.Object res = Resources.Load(filename);
            if (res == null)
            {
                return;
            }


           // Calls the Object overload, since res is typed as UnityEngine.Object.
           newSprite(spriteid, res);
        }
        protected void newSprite(string filename)
        {
            // The id is reserved before loading. If the load fails, the id keeps its empty record,
            // and no id is returned to the caller.
            int spriteid = getNewSpriteID();
            newSprite(spriteid, filename);
       }

        public void newSprite(int spriteid, GameObject obj)
        {
            newSprite(spriteid);
            // The base class takes the caller's GameObject as its own object, and getObj then
            // reads back whatever it registered under the new handle.
            gsprite[spriteid].idx = base.newObj(obj);
            gsprite[spriteid].obj = base.getObj(gsprite[spriteid].idx);
            gsprite[spriteid].obj.transform.parent = this.gameObject.transform;
            setName(gsprite[spriteid].idx, obj.name);
            // Objects supplied by the caller start hidden.
            setActive(gsprite[spriteid].idx, false);
        }

        //矩形に埋める
        public void fillRect(int spriteid, float w, float h)
        {
            newSprite(spriteid);
            int xzseg = 8;
            int yzseg = 8;
            float width = 1.0f;
            float height = 1.0f;
            int lineSeg = xzseg + 1;
            int arraySeg = yzseg + 1;
            // Despite the name, this counts triangle indices, not triangles: 8 * 8 cells * 6 =
            // 384.
            int numTriangles = (xzseg * yzseg) * 6;
            int numVertices = lineSeg * arraySeg;
            Mesh mesh = new Mesh();
            Vector3[] vertices = new Vector3[numVertices];
            Vector2[] uv = new Vector2[numVertices];
            int[] triangles = new int[numTriangles];
            int index = 0;
            // Steps UV by 0.125, so the nine columns run from 0 to 1 across the mesh.
            float uvFactorX = 1.0f / xzseg;
            float uvFactorY = 1.0f / yzseg;
            // The mesh is one unit square in local space with its origin at the bottom-left. Its
            // real size comes only from setScale below.
            float scaleX = width / xzseg;
            float scaleY = height / yzseg;
            // Vertex (x, y) is at index y*lineSeg + x. The triangle loop below depends on this
            // layout.
            for (float y = 0.0f; y < arraySeg; y++)
            {
                // The counters are floats but take only whole values, so the casts to int in the
                // triangle loop give exact indices.
                for (float x = 0.0f; x < lineSeg; x++)
                {
                    vertices[index] = new Vector3(x * scaleX, y * scaleY, 0.0f);
                    uv[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
                }
            }
            index = 0;
            for (float y = 0.0f; y < yzseg; y++)
            {
                for (float x = 0.0f; x < xzseg; x++)
                {
                    // Two triangles per cell. For x=0, y=0 they are (0, 9, 1) and (9, 10, 1).
                    triangles[index] = (int)((y * lineSeg) + x);
                    // The second index is the vertex one row up, because a row holds lineSeg = 9
                    // vertices.
                    triangles[index + 1] = (int)(((y + 1) * lineSeg) + x);
                    triangles[index + 2] = (int)((y * lineSeg) + x + 1);
                    triangles[index + 3] = (int)(((y + 1) * lineSeg) + x);
                    triangles[index + 4] = (int)(((y + 1) * lineSeg) + x + 1);
                    triangles[index + 5] = (int)((y * lineSeg) + x + 1);
                    index += 6;
                }
            }
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            // Normals are recalculated only once triangles are set, since they are derived from
            // the triangles.
            mesh.RecalculateNormals();
            gsprite[spriteid].idx = base.newObj();
            gsprite[spriteid].obj = base.getObj(gsprite[spriteid].idx);
            gsprite[spriteid].obj.transform.parent = this.gameObject.transform;
            // The object starts hidden, as objects from the other creation paths do.
            setActive(gsprite[spriteid].idx, false);
            MeshFilter meshFilter = gsprite[spriteid].obj.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = mesh;
            MeshRenderer meshRenderer = gsprite[spriteid].obj.AddComponent<MeshRenderer>();
            // This overload takes no material argument and always uses PLANEMAT.
            meshRenderer.GetComponent<Renderer>().material = Resources.Load<Material>(PLANEMAT);
            meshRenderer.material.mainTexture = null;   //テクスチャ消去
            // Starts opaque white, so the material colour is shown unchanged.
            setColor(spriteid, 1.0f, 1.0f, 1.0f, 1.0f);
            // The size divides by 10. For w = 200 and h = 100 the scale is (20, 10), so the unit
            // mesh spans 20 by 10 units.
            setScale(spriteid, w / 10.0f, h / 10.0f);
            // The name records the requested size, for example "200,100". No size is stored for
            // getTexWidth, which returns -1 here.
            setName(gsprite[spriteid].idx, string.Empty + w + "," + h );
        }


        //オブジェクト削除
        public void delSprite(int spriteid)
        {
            // The id is removed from the table even when it has no object.
            if( gsprite.ContainsKey(spriteid) && gsprite[spriteid].obj != null ) {
                // Hands the object back to the base class before the record loses its reference.
                base.delObj( gsprite[spriteid].idx );
                gsprite[spriteid].obj = null;
            }
            gsprite.Remove(spriteid);
        }

        //見えるようにする
        public void showSprite(int spriteid )
        {
            // Unknown ids and ids without an object are ignored.
            if (gsprite.ContainsKey(spriteid) && gsprite[spriteid].obj != null)
            {
                // Makes the object visible through its base-class handle.
                base.setActive( gsprite[spriteid].idx, true );
            }
        }

        //見えないようにする
        public void hideSprite(int spriteid )
        {
            if (gsprite.ContainsKey(spriteid) && gsprite[spriteid].obj != null)
            {
                base.setActive(gsprite[spriteid].idx, false);
            }
        }

        /// <summary>
        /// Returns -1 when there is no texture or the lookup throws. There is no stored fallback
        /// size here.
        /// </summary>
        public int getTexWidth(int spriteid)
        {
            int size = -1;
            try
            {
                MeshRenderer rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
                // Throws when mainTexture is null, so a fillRect sprite, whose texture is cleared,
                // reports -1.
                size = rend.material.mainTexture.width;
            }
            catch
            {

            }
            return size;

        }

        /// <summary>
        /// Returns -1 when there is no texture or the lookup throws.
        /// </summary>
        public int getTexHeight(int spriteid)
        {
            int size = -1;
            try
            {
                MeshRenderer rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
                size = rend.material.mainTexture.height;
            }
            catch
            {

            }
            return size;

        }

        public void setColor(int spriteid, float col_r, float col_g, float col_b, float col_a)
        {
            var rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            // Throws for an unknown id or a record without an object. There is no guard here,
            // unlike showSprite.
            rend.GetComponent<Renderer>().material.color = new Color(col_r, col_g, col_b, col_a);
        }

        public float getA(int spriteid)
        {
            var rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            // Returns the alpha channel of the renderer's material colour.
            return rend.GetComponent<Renderer>().material.color.a;
        }

        public void setA(int spriteid, float col_a)
        {
            // Reads the current r, g and b so that only alpha changes.
            setColor(spriteid,getR(spriteid),getG(spriteid),getB(spriteid),col_a);
        }

        public float getR(int spriteid)
        {
            var rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.r;
        }

        public float getG(int spriteid)
        {
            var rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.g;
        }

        public float getB(int spriteid)
        {
            var rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.b;
        }

        //テクスチャを剥がす
        public void delTexture(int spriteid)
        {
            MeshRenderer rend = gsprite[spriteid].obj.GetComponent<MeshRenderer>();
            rend.material.mainTexture = null;
            // Clears the base-class name along with the texture.
            setName(gsprite[spriteid].idx, string.Empty);
        }

        //管理番号を取り出す
        public int getIdx( int myidx )
        {
            // Throws KeyNotFoundException for an unknown id, so every wrapper below throws for it
            // as well.
            return gsprite[myidx].idx;
        }

        //オブジェクトを取り出す
        public GameObject getObj(int myidx)
        {
            return gsprite[myidx].obj;
        }

        //名前からIDを検索
        public int findName(string name)
        {
            int ret = -1;
            // Asks the base class for the handle, then scans for the sprite id that owns it. It
            // returns -1 when no record matches.
            int idx = base.findName(name);
            foreach (int i in gsprite.Keys)
            {
                if (idx == gsprite[i].idx)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public void setXYZ(int myidx, float pos_x, float pos_y, float pos_z)
        {
            // Forwards the position to the base class using the handle.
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

        /// <summary>
        /// Sets only x and y scale.
        /// </summary>
        public void setScale(int myidx, float scale_x, float scale_y)
        {
            base.setScale(getIdx(myidx), scale_x, scale_y);
        }
        //setScale は上が優先されるかもしれない
        public void setScale(int myidx, float scale_x, float scale_y, float scale_z)
        {
            // scale_z is not passed on, so this behaves like the two-axis overload.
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
        public void setRot(int myidx, float rot_x, float rot_y, float rot_z)
        {
            // All three angles go to the base class in one call.
            base.setRot(getIdx(myidx), rot_x, rot_y, rot_z);
        }
        public void setRotX(int myidx, float rot_x)
        {
            base.setRotX(getIdx(myidx), rot_x);
        }
        public void setRotY(int myidx, float rot_y)
        {
            base.setRotY(getIdx(myidx), rot_y);
        }
        public void setRotZ(int myidx, float rot_z)
        {
            base.setRotZ(getIdx(myidx), rot_z);
        }
        public float getRotX(int myidx)
        {
            // Reads the angle back from the base class through the handle.
            return base.getRotX(getIdx(myidx));
        }
        public float getRotY(int myidx)
        {
            return base.getRotY(getIdx(myidx));
        }
        public float getRotZ(int myidx)
        {
            return base.getRotZ(getIdx(myidx));
        }

        public string getName( int myidx )
        {
            // Returns the name set at creation, the "w,h" size text from fillRect, or empty after
            // delTexture.
            return base.getName(getIdx(myidx));
        }

        public void newCollider(int myidx)
        {
            // Collider handling is left entirely to the base class.
            base.newCollider(getIdx(myidx));
        }
        public void delCollider(int myidx)
        {
            base.delCollider(getIdx(myidx));
        }
    }
}
