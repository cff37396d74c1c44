/*
 * Adds a Camera component to the given GameObject, or to a new one when null, and returns the
 * index that the inherited newObj registers it under.
 */
using UnityEngine;

namespace lannolia
{
	class ScriptCamera : ScriptTransition
	{
		private const string NOTEXFILE = "";
		
		public ScriptCamera()
		{
		}
		
		public int newCamera( GameObject objwork )
		{
			int idx = -1;
			
			if( objwork == null )
			{
				objwork = new GameObject();
			}
			objwork.AddComponent<Camera>();
			idx = newObj( objwork );
			
			return idx;
		}
		
		public int newCamera()
		{
			return newCamera(null);
		}
	}
}
