/*
 * Declares a class whose constructor and static method, taking a combiner, object list and
 * progress callback, have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DigitalOpus.MB.Core{	
	public class MB2_BakeInPlace{

		public MB2_BakeInPlace(){
		}

		public static void BakeMeshesInPlace(MB2_MeshCombiner mom, List<GameObject> objsToMesh, ProgressUpdateDelegate updateProgressBar){
		}
	}
}
