/*
 * Keeps a table from integer ids to records that each hold one Unity effect component (a
 * ParticleSystem, TrailRenderer or LineRenderer) plus a mode saying which one it is. An id is
 * first reserved as an empty record; the overload that takes a GameObject then adds the chosen
 * component to that object and stores it in the record. delParticle destroys only the component
 * recorded for that mode, leaves the host GameObject alone, and drops the id.
 */
using System.Collections.Generic;

using UnityEngine;

namespace lannolia {
  class particlkanri {
    public PARTICLE_MODE mode;
    public ParticleSystem particle;
    public TrailRenderer trail;
    public LineRenderer line;
  }

  class ScriptParticle : MonoBehaviour {
    public Dictionary<int, particlkanri> gparticl = new Dictionary<int, particlkanri>();

    public ScriptParticle() {
    }

    // 未使用のＩＤを取得して指定したキーで空で作成する
    public int getNewParticleID() {
      int i;

      // Scans upward from 0 and stops at the first id not in the table, so freed ids are reused;
      // with 0, 1 and 3 in use it returns 2.
      for (i=0; gparticl.ContainsKey(i);i++) ;
      newParticle(i);

      return i;
    }

    // particlーの生成
    public void newParticle(int particleid) {
      // An id already present keeps its existing record, so calling this twice does not replace
      // components stored earlier.
      if(gparticl.ContainsKey(particleid)) {
        return;
      }

      particlkanri _particle = new particlkanri();
      gparticl.Add(particleid, _particle);
    }

    public void newParticle(int particleid, GameObject obj, PARTICLE_MODE mode) {
      // The record is created only if missing, so an id already in use has its existing record
      // filled again.
      newParticle(particleid);
      switch(mode) {
      case PARTICLE_MODE.PARTICLE:
        gparticl[particleid].particle = obj.AddComponent<ParticleSystem>();
        gparticl[particleid].mode = PARTICLE_MODE.PARTICLE;
        break;

      case PARTICLE_MODE.TRAIL:
        gparticl[particleid].trail = obj.AddComponent<TrailRenderer>();
        gparticl[particleid].mode = PARTICLE_MODE.TRAIL;
        // With autodestruct off, Unity does not destroy the host GameObject when the trail runs
        // out of points.
        gparticl[particleid].trail.autodestruct = false;
        gparticl[particleid].trail.startWidth = 0.1f;
        gparticl[particleid].trail.endWidth = 0.1f;
        gparticl[particleid].trail.GetComponent<Renderer>().material = Resources.Load<Material>("system/particlemat");
        gparticl[particleid].trail.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1, 1, 1, 1));
        break;

      case PARTICLE_MODE.LINE:
        gparticl[particleid].line = obj.AddComponent<LineRenderer>();
        gparticl[particleid].mode = PARTICLE_MODE.LINE;
        gparticl[particleid].line.GetComponent<Renderer>().material = Resources.Load<Material>("system/particlemat");
        gparticl[particleid].line.SetWidth(0.1f, 0.1f);
        // Line positions are taken relative to the object's own transform rather than world space.
        gparticl[particleid].line.useWorldSpace = false;
        gparticl[particleid].line.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1, 0, 0, 1));
        break;
      }
    }

    public void delParticle(int particleid) {
      if(gparticl.ContainsKey(particleid)) {
        // Only the component matching the stored mode is destroyed; the GameObject it sits on
        // stays.
        switch(gparticl[particleid].mode) {
        case PARTICLE_MODE.PARTICLE:
          Destroy(gparticl[particleid].particle);
          break;
        case PARTICLE_MODE.TRAIL:
          Destroy(gparticl[particleid].trail);
          break;
        case PARTICLE_MODE.LINE:
          Destroy(gparticl[particleid].line);
          break;
        }
      }

      // Outside the check, so an unknown id just makes Remove return false and nothing happens.
      gparticl.Remove(particleid);
    }
  }
}
