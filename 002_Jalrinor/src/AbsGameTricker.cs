/*
 * Singleton base that copies its stored _timeScale into Unity's global Time.timeScale on each
 * Update, so a change takes effect the next frame.
 */
using UnityEngine;
using Jalrinor.Cs;

public abstract class AbsGameTricker<T> : SingletonScript<T> where T : AbsGameTricker<T> {
	
   public float _timeScale = 1.0f;
   public float timeScale {
      get {	
         return _timeScale;
      }
   
      set {
         _timeScale = value;
      }
   }
   
   public virtual void Update() {
      Time.timeScale = _timeScale;
   }

}
