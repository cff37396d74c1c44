/*
 * Holds a plane's GameObject and index, with texture size starting at -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia {
  class planekanri {
    public GameObject obj;
    public int idx;
    public float tex_w = -1;
    public float tex_h = -1;
  }
}
