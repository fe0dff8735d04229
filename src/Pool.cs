using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour {
	
	public int constructionsCount;
	public Dictionary<int, GameObject> constructions = new Dictionary<int, GameObject>();
	public Dictionary<int, Construction> cOptions = new Dictionary<int, Construction>();
	
	public void addConstruction(GameObject gO){
		// Both maps are keyed by their own Count, so after a removal the keys of cOptions and
		// constructions still stay in step.
		cOptions[cOptions.Count] = gO.GetComponent<Construction>();
		constructions[constructions.Count] = gO;
		constructionsCount = constructions.Count;
	}
	
	/// <summary>
	/// Removal nulls the slot but keeps the key, so the count never shrinks and indices stay
	/// stable; callers must skip nulls.
	/// </summary>
	public void removeConstruction(GameObject gO) {
		int index = findConstructionIndex(gO);
		if (index >= 0) {
			constructions[index] = null;
			constructionsCount = constructions.Count;
		}
	}
	
	public int findConstructionIndex(GameObject gO) {
		for (int i = 0; i < constructions.Count; i++) {
			if (constructions[i] != null){
				if (constructions[i].Equals(gO)){
					return i;
				}
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Two constructions count as duplicates when their pivot positions match in either order;
	/// comparison uses Vector3 equality, which allows a small tolerance.
	/// </summary>
	public bool isDuplicateConstruction(GameObject gO) {
		for (int i = 0; i < constructions.Count; i++) {
			if (constructions[i] != null){
				
				Construction refConstr = gO.GetComponent<Construction>();
				Vector3 refBP = refConstr.beginPivotPos;
				Vector3 refEP = refConstr.endPivotPos;
				
				Construction compConstr = constructions[i].GetComponent<Construction>();
				Vector3 compBP = compConstr.beginPivotPos;
				Vector3 compEP = compConstr.endPivotPos;
				
				// If refBP & refEP == compBP & compEP
				// If refBP & refEP == compEP & compBP
	
				if ((refBP == compBP && refEP == compEP) || (refEP == compBP && refBP == compEP)){
					return true;
				}
			}
		}
		return false;
	}
	// Update is called once per frame
	void Update () {
	}
}
