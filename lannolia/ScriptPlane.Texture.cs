using UnityEngine;

namespace lannolia
{
    //板ポリゴン管理クラス (テクスチャから生成)
    partial class ScriptPlane
    {
        //新規生成(テクスチャ指定)
        public void newPlane(int planeid, UnityEngine.Object res, string material)
        {
            // fillRect maps "guimat" to the fill variant, so the textured material is resolved
            // here first and passed on by its path.
            if (material == null) {
                material = PLANEMAT;
            } else if (material == "guimat") {
                material = GUIMAT;
            }
            Texture tex = (Texture)res;
            // Same mesh as fillRect, sized to the texture.
            fillRect(planeid, tex.width, tex.height, material);
            MeshRenderer rend = gplane[planeid].obj.GetComponent<MeshRenderer>();
            rend.material.mainTexture = tex;
            setName(planeid, res.name);
            // 表示されるまで隠しておく
            setActive(gplane[planeid].idx, false);
        }
    }
}
