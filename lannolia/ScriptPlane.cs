/*
 * Keeps a dictionary of planes keyed by plane ID, where each entry holds the base class's object
 * index and its GameObject, so the wrappers below can turn a plane ID into a base index through
 * getIdx. Planes come from a loaded resource, from a supplied GameObject, or from fillRect, which
 * builds a textureless grid mesh scaled to the requested size. An ID is reserved in the dictionary
 * before its object exists, so the creating paths call newPlane(int) first and then fill in idx
 * and obj. The color, texture and size helpers read the plane's MeshRenderer directly and assume
 * the entry already has an object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    //板ポリゴン管理クラス
    partial class ScriptPlane : ScriptTransition
    {
        /// <summary>
        /// Resource paths passed to Resources.Load: the default material for fillRect, and the fill
        /// variant that replaces the literal "guimat" when a caller passes it.
        /// </summary>
        private const string PLANEMAT = "system/planemat";
        private const string GUIMAT = "system/guimat";
        private const string GUIMATFILL = "system/guimatfill";
        private const string NOTEXFILE = "";

        /// <summary>
        /// Maps a plane ID to its entry. An entry can exist with no object yet, which is why show,
        /// hide, visibility and delete check obj for null.
        /// </summary>
        Dictionary<int, planekanri> gplane = new Dictionary<int, planekanri>();

        public ScriptPlane()
        {
        }

        public bool isPlaneID( int planeid ) {
            if (gplane.ContainsKey(planeid)) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns the smallest non-negative ID not yet in use and reserves it with an empty entry,
        /// so later calls skip it; with keys {0, 1, 3} the loop stops at 2.
        /// </summary>
        protected int getNewPlaneID()
        {
            int idx = 0;
            for (; gplane.ContainsKey(idx); idx++) { ;}
            newPlane(idx);
            return idx;
        }

        /// <summary>
        /// Reserves an empty entry and leaves an existing ID untouched, so the creating overloads
        /// can call this every time before they assign idx and obj.
        /// </summary>
        protected void newPlane(int planeid)
        {
            if (gplane.ContainsKey(planeid)) { return; }
            planekanri plane = new planekanri();
            gplane.Add(planeid, plane);
        }

        //新規生成
        public bool newPlane(int planeid, string filename)
        {
            // Returns false without reserving anything when the path does not load.
            UnityEngine.Object res = Resources.Load(filename);
            if (res == null)
            {
                return false;
            }
            newPlane( planeid, res, null );
            return true;
        }

        //新規生成
        public int newPlane(string filename)
        {
            // When loading fails, the reserved ID is released again so it can be reused, and -1 is
            // returned.
            int planeid = getNewPlaneID();
            if (!newPlane(planeid,filename))
            {
                delPlane(planeid);
                return -1;
            }
            return planeid;
        }

        //新規生成(オブジェクト指定)
        public void newPlane(int planeid, GameObject obj)
        {
            newPlane(planeid);
            // The supplied object goes to base.newObj, is parented under this component, takes the
            // source's name, and starts hidden until showPlane is called.
            gplane[planeid].idx = base.newObj(obj);
            gplane[planeid].obj = base.getObj(gplane[planeid].idx);
            gplane[planeid].obj.transform.parent = this.gameObject.transform;
            setName(planeid, obj.name);
            setActive(gplane[planeid].idx, false);
        }

        //矩形に埋める
        public void fillRect(int planeid, float w, float h, string material = null)
        {
            // For the material, null picks the default plane material, the literal "guimat"
            // becomes the fill variant, and any other value is used as a Resources path.
            newPlane(planeid);
            if (material == null) {
                material = PLANEMAT;
            } else if (material == "guimat") {
                material = GUIMATFILL;
            }
            // Builds an 8 by 8 grid of quads over the unit square in the XY plane: 9 × 9 = 81
            // vertices and 8 × 8 × 6 = 384 triangle indices, with UVs running from 0 to 1 across
            // it.
            int xzseg = 8;
            int yzseg = 8;
            float width = 1.0f;
            float height = 1.0f;
            int lineSeg = xzseg + 1;
            int arraySeg = yzseg + 1;
            int numTriangles = (xzseg * yzseg) * 6;
            int numVertices = lineSeg * arraySeg;
            Mesh mesh = new Mesh();
            Vector3[] vertices = new Vector3[numVertices];
            Vector2[] uv = new Vector2[numVertices];
            int[] triangles = new int[numTriangles];
            int index = 0;
            float uvFactorX = 1.0f / xzseg;
            float uvFactorY = 1.0f / yzseg;
            float scaleX = width / xzseg;
            float scaleY = height / yzseg;
            // Vertices are laid out row by row, so the vertex at column x and row y sits at index
            // y × 9 + x.
            for (float y = 0.0f; y < arraySeg; y++) {
                for (float x = 0.0f; x < lineSeg; x++)
                {
                    vertices[index] = new Vector3(x * scaleX, y * scaleY, 0.0f);
                    uv[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
                }
            }
            index = 0;
            // Each cell emits two triangles; for the cell at x = 0, y = 0 they are (0, 9, 1) and
            // (9, 10, 1), sharing the diagonal from vertex 9 to vertex 1.
            for (float y = 0.0f; y < yzseg; y++)
            {
                for (float x = 0.0f; x < xzseg; x++)
                {
                    triangles[index] = (int)((y * lineSeg) + x);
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
            // Normals are computed after the vertices and triangles are assigned, because
            // RecalculateNormals needs both.
            mesh.RecalculateNormals();
            gplane[planeid].idx = base.newObj();
            gplane[planeid].obj = base.getObj(gplane[planeid].idx);
            gplane[planeid].obj.transform.parent = this.gameObject.transform;
            MeshFilter meshFilter = gplane[planeid].obj.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = mesh;
            MeshRenderer meshRenderer = gplane[planeid].obj.AddComponent<MeshRenderer>();
            meshRenderer.GetComponent<Renderer>().material = Resources.Load<Material>(material);
            // The texture is cleared so the plane shows only the material color, which setColor
            // then sets to opaque white.
            meshRenderer.material.mainTexture = null;   //テクスチャ消去
            setColor( planeid, 1.0f, 1.0f, 1.0f, 1.0f );
            // The unit mesh is scaled by a tenth of the requested size, so w = 200, h = 100 gives
            // a scale of 20 by 10 and the name "200,100".
            setScale(planeid, w / 10.0f, h / 10.0f);
            setName(planeid, string.Empty + w + "," + h );
            // The requested size is stored as the fallback that getTexWidth and getTexHeight
            // report, since this plane has no texture.
            gplane[planeid].tex_w = w;
            gplane[planeid].tex_h = h;
        }

        //オブジェクト削除
        public void delPlane(int planeid)
        {
            // The base object is deleted only when one was created, but the entry is removed
            // either way; an unknown ID changes nothing.
            if (gplane.ContainsKey(planeid) && gplane[planeid].obj != null)
            {
                base.delObj(gplane[planeid].idx);
                gplane[planeid].obj = null;
            }
            gplane.Remove(planeid);
        }

        //全オブジェクト削除
        public void delAllPlane()
        {
            // The keys are copied to an array first because delPlane removes entries, and changing
            // a Dictionary while enumerating its keys throws.
            int[] key = new int[gplane.Keys.Count];
            gplane.Keys.CopyTo(key, 0);
            foreach (int i in key)
            {
                delPlane(i);
            }
            gplane.Clear();
        }

        //見えるようにする
        public void showPlane(int planeid)
        {
            if (gplane.ContainsKey(planeid) && gplane[planeid].obj != null)
            {
                base.setActive(gplane[planeid].idx, true);
            }
        }

        //見えないようにする
        public void hidePlane(int planeid)
        {
            if (gplane.ContainsKey(planeid) && gplane[planeid].obj != null)
            {
                base.setActive(gplane[planeid].idx, false);
            }
        }

        /// <summary>
        /// Returns false for an unknown ID and for a reserved entry that has no object yet.
        /// </summary>
        public bool isVisible(int planeid)
        {
            bool v = false;
            if (gplane.ContainsKey(planeid) && gplane[planeid].obj != null)
            {
                v = base.getActive(gplane[planeid].idx);
            }
            return v;
        }

        /// <summary>
        /// Uses the width of the renderer's main texture when it can. If reading it throws, for
        /// example because no texture is set, the stored tex_w is used, truncated to an int.
        /// </summary>
        public int getTexWidth(int planeid)
        {
            int size = -1;
            try
            {
                MeshRenderer rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
                size = rend.material.mainTexture.width;
            }
            catch
            {

            }
            if (size == -1) {
                size = (int)gplane[planeid].tex_w;
            }
            return size;
        }

        /// <summary>
        /// Does the same lookup as getTexWidth for the height, falling back to tex_h.
        /// </summary>
        public int getTexHeight(int planeid)
        {
            int size = -1;
            try
            {
                MeshRenderer rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
                size = rend.material.mainTexture.height;
            }
            catch
            {

            }
            if (size == -1)
            {
                size = (int)gplane[planeid].tex_h;
            }
            return size;
        }

        /// <summary>
        /// Reading .material gives this renderer its own material instance, so other planes that
        /// use the same asset keep their color.
        /// </summary>
        public void setColor(int planeid, float col_r, float col_g, float col_b, float col_a)
        {
            var rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            rend.GetComponent<Renderer>().material.color = new Color(col_r, col_g, col_b, col_a);
        }

        public float getA(int planeid)
        {
            var rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.a;
        }

        /// <summary>
        /// Keeps the current red, green and blue and replaces only alpha.
        /// </summary>
        public void setA(int planeid, float col_a)
        {
            setColor(planeid, getR(planeid), getG(planeid), getB(planeid), col_a);
        }

        public float getR(int planeid)
        {
            var rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.r;
        }

        public float getG(int planeid)
        {
            var rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.g;
        }

        public float getB(int planeid)
        {
            var rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            return rend.GetComponent<Renderer>().material.color.b;
        }

        //テクスチャを剥がす
        public void delTexture(int planeid)
        {
            // Also resets the plane's name to an empty string.
            MeshRenderer rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            rend.material.mainTexture = null;
            setName(planeid, string.Empty);
        }

        /// <summary>
        /// Turns a plane ID into the base class's object index, or -1 for an unknown ID; each
        /// wrapper below passes this result straight to the base method.
        /// </summary>
        public int getIdx(int myidx)
        {
            if (gplane.ContainsKey(myidx))
            {
                return gplane[myidx].idx;
            }
            return -1;
        }

        /// <summary>
        /// Unlike getIdx, this throws KeyNotFoundException for an unknown ID and returns null for a
        /// reserved entry that has no object.
        /// </summary>
        public GameObject getObj(int myidx)
        {
            return gplane[myidx].obj;
        }

        //名前からIDを検索
        public int findName(string name)
        {
            // The base search gives an object index, and the planes are then scanned for the one
            // holding it; the result is -1 when the named object is not a plane.
            int ret = -1;
            int idx = base.findName(name);
            foreach (int i in gplane.Keys)
            {
                if (idx == gplane[i].idx)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public void setName(int myidx, string name)
        {
            base.setName(getIdx(myidx), name);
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
        //setScale は上が優先されるかもしれない
        public void setScale(int myidx, float scale_x, float scale_y, float scale_z)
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
        public void setRot(int myidx, float rot_x, float rot_y, float rot_z)
        {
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

        public string getName(int myidx)
        {
            return base.getName(getIdx(myidx));
        }

        /// <summary>
        /// The collider wrappers act on the plane's base object through the same index lookup.
        /// </summary>
        public void newCollider(int myidx)
        {
            base.newCollider(getIdx(myidx));
        }
        public void delCollider(int myidx)
        {
            base.delCollider(getIdx(myidx));
        }
        public bool isCollider(int myidx)
        {
            return base.isCollider(getIdx(myidx));
        }
    }
}
