/*
 * Keeps a registry that maps small integer ids to GameObjects, and a subclass works through those
 * ids rather than object references. newObj reserves the lowest free id with getNewID and then
 * fills that slot, and delObj destroys the object and frees the key, so a later newObj reuses it.
 * getObj and delObj check for an unknown id, but every other helper indexes allobj directly and
 * throws KeyNotFoundException for one. Positions, rotations and scales are all local, meaning
 * relative to the object's parent, and the single-axis setters read the other axes back before
 * writing all three.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace lannolia {
  class ScriptObject : MonoBehaviour {
    /// <summary>
    /// Keys are the ids handed to subclasses. An id stays taken from getNewID until delObj removes
    /// it.
    /// </summary>
    private Dictionary<int, GameObject> allobj = new Dictionary<int, GameObject>();

    public ScriptObject() {
    }

    // 未使用のＩＤを取得して指定したキーで空で作成する
    // 作るだけ
    protected int getNewID() {
      // Reserves the lowest free key with a null entry so the next lookup cannot take it.
      int i;

      // The empty loop stops at the first missing key, so keys 0, 1 and 3 give 2.
      for (i=0; allobj.ContainsKey(i);i++) ;
      allobj.Add(i, null);
      return i;
    }

    // オブジェクトの生成
    protected int newObj(GameObject obj) {
      int idx;

      idx = getNewID();
      // A null object, for example when GameObject.Find finds nothing, is replaced by a new empty
      // GameObject.
      if(obj == null) {
        allobj[idx] = new GameObject();
      } else {
        allobj[idx] = obj;
      }
      return idx;
    }

    protected int newObj() {
      // The cast selects the GameObject overload, because a bare null would be ambiguous with
      // newObj(string).
      return newObj((GameObject)null);
    }

    /// <summary>
    /// The found object itself is registered. Calling this twice with the same name puts one object
    /// under two ids, and delObj on either id destroys it for both.
    /// </summary>
    protected int newObj(string name) {
      GameObject obj;

      obj = GameObject.Find(name);
      return newObj(obj);
    }

    // IDからオブジェクトを取得
    protected GameObject getObj(int idx) {
      if(!allobj.ContainsKey(idx)) {
        return null;
      }
      return allobj[idx];
    }

    // IDからオブジェクトを削除
    protected int delObj(int idx) {
      // Returns -1 for an unknown id and 0 after destroying the object and freeing its key.
      if(!allobj.ContainsKey(idx)) {
        return -1;
      }
      // Destroy takes effect at the end of the frame, but the key is removed now, so getObj
      // returns null for this id straight away.
      Destroy(allobj[idx]);
      allobj.Remove(idx);
      return 0;
    }

    /* ここから基底クラスの関数 */

    // オブジェクトの位置座標の設定
    protected void setPos(int idx, float pos_x, float pos_y, float pos_z) {
      // After parentA_childB the same values place the object relative to its new parent.
      allobj[idx].transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
    }

    /// <summary>
    /// A null axis keeps the current local value of that axis.
    /// </summary>
    protected void setPos(int idx, float? pos_x, float? pos_y, float? pos_z) {
      if(pos_x == null) {
        pos_x = allobj[idx].transform.localPosition.x;
      }
      if(pos_y == null) {
        pos_y = allobj[idx].transform.localPosition.y;
      }
      if(pos_z == null) {
        pos_z = allobj[idx].transform.localPosition.z;
      }

      // Every nullable holds a value by this point, so each cast has something to unwrap.
      allobj[idx].transform.localPosition = new Vector3((float)pos_x, (float)pos_y, (float)pos_z);
    }

    // オブジェクトのXYZ位置を設定
    protected void setXYZ(int idx, float pos_x, float pos_y, float pos_z) {
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのXY位置を設定
    protected void setXY(int idx, float pos_x, float pos_y) {
      // Single-axis setters read the current local values back first, so the other axes stay
      // unchanged.
      float pos_z = getZ(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのXZ位置を設定
    protected void setXZ(int idx, float pos_x, float pos_z) {
      float pos_y = getY(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }
    // オブジェクトのYZ位置を設定
    protected void setYZ(int idx, float pos_y, float pos_z) {
      float pos_x = getX(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのX位置を設定
    protected void setX(int idx, float pos_x) {
      float pos_y = getY(idx);
      float pos_z = getZ(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのY位置を設定
    protected void setY(int idx, float pos_y) {
      float pos_x = getX(idx);
      float pos_z = getZ(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのZ位置を設定
    protected void setZ(int idx, float pos_z) {
      float pos_x = getX(idx);
      float pos_y = getY(idx);
      setPos(idx, pos_x, pos_y, pos_z);
    }

    // オブジェクトのX位置を取得
    protected float getX(int idx) {
      return allobj[idx].transform.localPosition.x;
    }

    // オブジェクトのY位置を取得
    protected float getY(int idx) {
      return allobj[idx].transform.localPosition.y;
    }

    // オブジェクトのZ位置を取得
    protected float getZ(int idx) {
      return allobj[idx].transform.localPosition.z;
    }

    // オブジェクトの回転角度の設定
    protected void setRot(int idx, float rot_x, float rot_y, float rot_z) {
      // The angles are in degrees and are applied in Unity's Euler order.
      allobj[idx].transform.localRotation = Quaternion.Euler(rot_x, rot_y, rot_z);
    }

    // オブジェクトのX軸の回転角度を設定
    protected void setRotX(int idx, float rot_x) {
      // localEulerAngles comes back normalized to 0–360, so a set of -90 reads back as 270. The
      // round trip can also split the same rotation differently across the three axes.
      float rot_y = getRotY(idx);
      float rot_z = getRotZ(idx);
      setRot(idx, rot_x, rot_y, rot_z);
    }

    // オブジェクトのY軸の回転角度を設定
    protected void setRotY(int idx, float rot_y) {
      float rot_x = getRotX(idx);
      float rot_z = getRotZ(idx);
      setRot(idx, rot_x, rot_y, rot_z);
    }

    // オブジェクトのZ軸の回転角度を設定
    protected void setRotZ(int idx, float rot_z) {
      float rot_x = getRotX(idx);
      float rot_y = getRotY(idx);
      setRot(idx, rot_x, rot_y, rot_z);
    }

    // オブジェクトのX軸の回転角度を取得
    protected float getRotX(int idx) {
      return allobj[idx].transform.localEulerAngles.x;
    }

    // オブジェクトのY軸の回転角度を取得
    protected float getRotY(int idx) {
      return allobj[idx].transform.localEulerAngles.y;
    }

    // オブジェクトのZ軸の回転角度を取得
    protected float getRotZ(int idx) {
      return allobj[idx].transform.localEulerAngles.z;
    }

    // オブジェクトの拡大縮小の設定
    protected void setScale(int idx, float scale_x, float scale_y) {
      // This overload always resets the z scale to 1.
      allobj[idx].transform.localScale = new Vector3(scale_x, scale_y, 1.0f);
    }

    // オブジェクトの拡大縮小の設定
    protected void setScale(int idx, float scale_x, float scale_y, float scale_z) {
      // Unlike the two-argument overload, this one sets z explicitly.
      allobj[idx].transform.localScale = new Vector3(scale_x, scale_y, scale_z);
    }

    // オブジェクトのX軸の拡大縮小を設定
    protected void setScaleX(int idx, float scale_x) {
      // For example, a scale of (2, 3, 4) with setScaleX(idx, 5) becomes (5, 3, 4).
      float scale_y = getScaleY(idx);
      float scale_z = getScaleZ(idx);
      setScale(idx, scale_x, scale_y, scale_z);
    }

    // オブジェクトのY軸の拡大縮小を設定
    protected void setScaleY(int idx, float scale_y) {
      float scale_x = getScaleX(idx);
      float scale_z = getScaleZ(idx);
      setScale(idx, scale_x, scale_y, scale_z);
    }

    // オブジェクトのZ軸の拡大縮小を設定
    protected void setScaleZ(int idx, float scale_z) {
      float scale_x = getScaleX(idx);
      float scale_y = getScaleY(idx);
      setScale(idx, scale_x, scale_y, scale_z);
    }

    // オブジェクトのX軸の拡大縮小を取得
    protected float getScaleX(int idx) {
      return allobj[idx].transform.localScale.x;
    }

    // オブジェクトのY軸の拡大縮小を取得
    protected float getScaleY(int idx) {
      return allobj[idx].transform.localScale.y;
    }

    // オブジェクトのZ軸の拡大縮小を取得
    protected float getScaleZ(int idx) {
      return allobj[idx].transform.localScale.z;
    }

    // オブジェクトの名前を設定
    protected void setName(int idx, string name) {
      allobj[idx].name = name;
    }

    // オブジェクトの名前を取得
    protected string getName(int idx) {
      return allobj[idx].name;
    }

    // オブジェクトの名前を元に、自分の定義したIDに変換する
    // 一致したIDがない場合は、-1を返却する
    protected int findName(string name) {
      // Uses GameObject.Find, so only active objects can be matched. The first registered entry
      // that refers to the same object wins.
      int ret = -1;
      GameObject obj;

      obj = GameObject.Find(name);
      foreach(var item in allobj.Keys) {
        // The obj != null test stops a failed Find from matching a reserved slot that still holds
        // null.
        if(obj != null && obj == allobj[item]) {
          ret = item;
          break;
        }
      }
      return ret;
    }

    // オブジェクトの表示・非表示を設定
    protected void setActive(int idx, bool sw) {
      // Once an object is deactivated, findName and newObj(string) can no longer reach it by name,
      // because GameObject.Find skips inactive objects.
      allobj[idx].SetActive(sw);
    }

    // オブジェクトの表示・非表示の状態を取得
    protected bool getActive(int idx) {
      return allobj[idx].activeSelf;
    }

    // オブジェクトを親子関係にする
    protected void parentA_childB(int idx_a, int idx_b) {
      // Setting transform.parent keeps the child's world position, so its local position, rotation
      // and scale change to compensate.
      allobj[idx_b].transform.parent = allobj[idx_a].transform;
    }

    protected void parentA_childB(GameObject obj_a, int idx_b) {
      allobj[idx_b].transform.parent = obj_a.transform;
    }

    protected void parentA_childB(int idx_a, GameObject obj_b) {
      obj_b.transform.parent = allobj[idx_a].transform;
    }

    protected void parentA_childB(GameObject obj_a, GameObject obj_b) {
      obj_b.transform.parent = obj_a.transform;
    }

    // オブジェクトを特定のものに向ける
    protected void lookAt(int idx, GameObject obj) {
      // LookAt turns the object's local forward (z) axis toward the target.
      allobj[idx].transform.LookAt(obj.transform);
    }
    protected void lookAt(int idx, Vector3 vec) {
      allobj[idx].transform.LookAt(vec);
    }

    // オブジェクトにあたり判定を付ける
    protected void newCollider(int idx) {
      // Each call adds one more MeshCollider, and it takes its mesh from the object's MeshFilter
      // if one is present.
      allobj[idx].AddComponent<MeshCollider>();
    }

    // オブジェクトのあたり判定を削除
    protected void delCollider(int idx) {
      MeshCollider mesh = allobj[idx].GetComponent<MeshCollider>();
      // GetComponent returns only the first MeshCollider, so each call removes at most one.
      Destroy(mesh);
    }

    // あたり判定の状態を確認
    protected bool isCollider(int idx) {
      // Returns true if at least one MeshCollider is attached.
      MeshCollider mesh = allobj[idx].GetComponent<MeshCollider>();
      if(mesh == null) {
        return false;
      }
      return true;
    }
  }
}
