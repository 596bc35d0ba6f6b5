/*
 * On Awake, copies each group's queue number onto the renderQueue of every non-null material in
 * that group, then destroys this component so its work runs once.
 */
using System;
using UnityEngine;

public class RenderQueueSorter : MonoBehaviour {
	static bool  queuesSet	= false;
	
    [System.Serializable]
    public class QueueGroup {

        public int queue;
		
		public Material[] materials;
    }

    public QueueGroup[] queueGroups;

    void Awake() {
		// When the shared static flag is set, the component removes itself without touching any
		// material.
		if (queuesSet) {
			Destroy(this);
			return;
		}
		
        for (int i =0; i < queueGroups.Length; i++) {
            QueueGroup queueGroup = queueGroups[i];
			
			for (int k = 0; k<queueGroup.materials.Length; k++) {
				if (queueGroups[i].materials[k] != null) {
					queueGroups[i].materials[k].renderQueue = queueGroups[i].queue;
				}
			}
        }
				
		Destroy(this);
    }
}
