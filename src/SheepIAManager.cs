/*
 * Groups the SheepIA children into flocks on every physics step and drives each flock's reaction
 * to the dog. Start collects the sheep and sizes idFlocks, whose slot i holds flock id i+1 or -1
 * when free. FixedUpdate gives each sheep with neighbours a flock id. It adopts a neighbour's id,
 * claims a free slot, or merges into the lower of two ids. Sheep with no neighbours lose their id
 * and may return to eating alone. Each live flock is then frightened if any member hears barking,
 * scared if any sees the dog, and calmed otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class SheepIAManager : MonoBehaviour {

	public List<SheepIA> sheeps;
	public int [] idFlocks;

	private List<SheepIA> sheepsNotGrouped, sheepsGrouped;

    void Start () {
		SheepIA[] allSheep = GetComponentsInChildren<SheepIA> ();
		for (int i = 0; i < allSheep.Length; i++) {
            sheeps.Add (allSheep [i]);

        }
        
        // Integer division already floors, so 5 sheep give 2 slots.
        idFlocks = new int[Mathf.FloorToInt (sheeps.Count / 2)];
		for (int i = 0; i < idFlocks.Length; i++) {

			idFlocks [i] = -1;

	    }


		sheepsNotGrouped = new List<SheepIA> ();
	}

	

	void FixedUpdate(){
		#region  Check of the flocks and number of Flocks
		sheepsNotGrouped.Clear ();
		for (int i = 0; i < sheeps.Count; i++) {
			SheepIA sheep = sheeps [i];
			if (sheep.sheepsInFlock.Count > 0) {
				sheep.hasGroup = true;
				// A sheep without an id takes the first id found among its neighbours. If none has
				// one, it claims a free slot and stamps that id on all its neighbours.
				if ( sheep.idFlock == -1) {
					bool hasIdFlock = false;

					for (int k = 0; k < sheep.sheepsInFlock.Count && !hasIdFlock; k++) {

						 if(sheep.sheepsInFlock [k].idFlock != -1){
							hasIdFlock = true;
							sheep.idFlock = sheep.sheepsInFlock [k].idFlock;
						}
					}




					if (!hasIdFlock) {
						// FindFreeIDFlock returns -1 when every slot is taken, and then this sheep
						// and its neighbours stay at -1.
						sheep.idFlock = FindFreeIDFlock ();                       
						for (int j = 0; j < sheep.sheepsInFlock.Count; j++) {
							sheep.sheepsInFlock [j].hasGroup = true;
							sheep.sheepsInFlock [j].idFlock = sheep.idFlock;                         
						}
					}

				} else {

					// Comprueba si la nueva oveja asimila a alguna otra manada , si es asi mete a todas las ovejas de su manada dentro de esta.

					bool hasANewFlockMerge = false;
					int i1 = 0, idFlock = -1;
					while (!hasANewFlockMerge && i1 < sheep.sheepsInFlock.Count) {

						// When a neighbour holds a different valid id, the lower id wins, so ids 2
						// and 3 both become 2. Only this sheep and its direct neighbours are
						// relabelled here; other members keep the higher id until a later merge
						// reaches them.
						if ((sheep.sheepsInFlock [i1].idFlock != -1 && sheep.idFlock != -1 )&& (sheep.sheepsInFlock [i1].idFlock != sheep.idFlock  )) {
							
							hasANewFlockMerge = true;
							idFlock = Mathf.Min ( sheep.sheepsInFlock [i1].idFlock, sheep.idFlock);
						}

						i1++;
					}

					if (hasANewFlockMerge) {                        
						sheep.idFlock = idFlock;
						for (int j = 0; j < sheep.sheepsInFlock.Count; j++) {
							sheep.sheepsInFlock [j].idFlock = idFlock;                         
						}
					} 
					int l = 0;
					// Rebuilds the slot table from the ids sheep actually hold, freeing the slot
					// of a flock absorbed by a merge. For example, held ids {1,1,3} with 3 slots
					// give [1,-1,3]. Index id-1 stays in range because ids are only issued by
					// FindFreeIDFlock.
					int[] usedIdFlocks = new int[idFlocks.Length];
					for(int k = 0; k < usedIdFlocks.Length;k++){
						
						usedIdFlocks[k] = -1;
					}
					while (l < sheeps.Count) {
						if(sheeps[l].idFlock > 0 ){
							if(usedIdFlocks [sheeps[l].idFlock-1] == -1){
							usedIdFlocks [sheeps[l].idFlock -1] = sheeps [l].idFlock;
							}

						}

						l++;
					}
				
					idFlocks = usedIdFlocks;
				}



			} else {
				// A sheep that just left a group drops its scared state.
				if (sheep.hasGroup) {
					if (sheep.scared) {
						sheep.scared = false;	
					}
				}
				// The last sheep to leave a flock frees its slot.
				if (sheep.idFlock > 0 && sheeps.FindAll (s => s.idFlock == sheep.idFlock).Count == 1) {
					idFlocks [sheep.idFlock - 1] = -1;
				}
				sheep.idFlock = -1;
				sheep.hasGroup = false;
				sheepsNotGrouped.Add (sheep);
			}


		}//for

		#region Go back to NotScared Status For those ones who can´t be grouped
		for (int i = 0; i < sheepsNotGrouped.Count; i++) { 
			SheepIA sheep = sheepsNotGrouped [i];
            // A lone sheep switches to eating alone only when it is not already alone, scared,
            // blocked, recovering or hearing barking.
            if (!sheep.actingAlone && !sheep.scared && !sheep.obstacleFound && (!sheep.countToNormal && !sheep.hearTheDogBarking)) {

				sheep.actingAlone = true;
				sheep.stateAlone = "Eat";
			}
		}//
		#endregion
		#endregion
		#region  DoAction to each group
		// Barking takes priority over sight: a flock that both hears and sees the dog is
		// frightened, not scared.
		for (int i = 0; i < idFlocks.Length; i++) {

			if (idFlocks [i] != -1) {
				if (isBarkingGroup(idFlocks[i] )  ) {
					FrightenedGroup (idFlocks [i]);
				} else {
					if (isScaredGroup (idFlocks [i])) {
						ScaredGroup (idFlocks [i]);                  
					}
					else {
						NotScaredGroup (idFlocks [i]);              
					}
				}
			}
		}
		#endregion


	}
	/// <summary>
	/// Collects the flock's members by scanning all sheep, then stops at the first one that sees
	/// the dog.
	/// </summary>
	private bool isScaredGroup(int _idFlock){
		bool isScared = false;
		int i = 0;
		List <SheepIA> flockSheeps = new List<SheepIA> ();
		while (i < sheeps.Count) {
			if (sheeps [i].idFlock == _idFlock) {
				flockSheeps.Add (sheeps [i]);	
			}
			i++;
		}
		i = 0;
		while (i < flockSheeps.Count && !isScared) {
			if(flockSheeps[i].seeTheDog){
				isScared = true;

			}
			i++;
		}


		return isScared;

	}

	/// <summary>
	/// Same scan as isScaredGroup, but it tests hearTheDogBarking.
	/// </summary>
	private bool isBarkingGroup(int _idFlock){
		bool isBark = false;
		int i = 0;
		List <SheepIA> flockSheeps = new List<SheepIA> ();
		while (i < sheeps.Count) {
			if (sheeps [i].idFlock == _idFlock) {
				flockSheeps.Add (sheeps [i]);	
			}
			i++;
		}
		i = 0;
		while (i < flockSheeps.Count && !isBark) {
			if(flockSheeps[i].hearTheDogBarking){
				isBark = true;

			}
			i++;
		}


		return isBark;

	}

	/// <summary>
	/// Members stop acting alone. A scared or recovering sheep is set unscared with countToNormal
	/// so it can settle, and any other sheep stops unless it still hears barking.
	/// </summary>
	private void NotScaredGroup(int _idFlock){
		int i = 0;
		List <SheepIA> flockSheeps = new List<SheepIA> ();
		while (i < sheeps.Count) {
			if (sheeps [i].idFlock == _idFlock) {
				flockSheeps.Add (sheeps [i]);	
			}
			i++;
		}
		i = 0;
		while (i < flockSheeps.Count) {
			flockSheeps [i].actingAlone = false;
			if (flockSheeps [i].scared || flockSheeps [i].countToNormal) {
				flockSheeps [i].scared = false;
				flockSheeps [i].countToNormal = true;
			}
			else if(!flockSheeps[i].hearTheDogBarking){
				flockSheeps [i].Stop ();
			}
			i++;
		}

	}
	private void ScaredGroup(int _idFlock){
		List <SheepIA> flockSheeps = new List<SheepIA> ();
		int i = 0;
		//Recogemos en la lista todas las ovejas que pertenezcan a esa manada
		i = 0;
		while (i < sheeps.Count) {
			if (sheeps [i].idFlock == _idFlock) {
				flockSheeps.Add (sheeps [i]);
			}
			i++;
		}
		// Calculamos el punto medio de todas las ovejas y cadapara conseguir la posición relativa con respecto al perro,
		// con esa posición conseguiremos la rotación para que puedan correr todas las ovejas en la misma dirección
		Vector3 _distanceToDog = Vector3.zero;
		i = 0;
		while (i < flockSheeps.Count) {
			_distanceToDog += flockSheeps [i].transform.position - flockSheeps [i].dog_go.transform.position ;

			i++;
		}

		// The y component is ignored later. For example, offsets (2,0,0) and (4,0,2) from the dog
		// average to (3,0,1), so every member gets rX 3 and rZ 1.
		_distanceToDog/= flockSheeps.Count; //Promedio de distancia perro-oveja
		// Recoge la distancia de todas, la divide respecto de el numero de ovejas y modifica la rotación

		i = 0;
		while (i < flockSheeps.Count) {
			// Turning off isKinematic hands the body to physics while it flees.
			flockSheeps[i].sheepBody.isKinematic = false;
			flockSheeps[i].scared = true;
			flockSheeps [i].countToNormal = false;
			flockSheeps [i].actingAlone = false;
			flockSheeps [i].obstacleFound = false;
			flockSheeps [i].rX = _distanceToDog.x ;
			flockSheeps [i].rZ = _distanceToDog.z ;
			i++;
		}

	}

	/// <summary>
	/// Unlike ScaredGroup, each sheep runs along its own offset from the dog rather than the flock
	/// average. It is marked as hearing barking before DoStopHearDogBarking is called.
	/// </summary>
	private void FrightenedGroup(int _idFlock){
		List <SheepIA> flockSheeps = new List<SheepIA> ();
		int i = 0;
		//Recogemos en la lista todas las ovejas que pertenezcan a esa manada
		i = 0;
		while (i < sheeps.Count) {
			if (sheeps [i].idFlock == _idFlock) {
				flockSheeps.Add (sheeps [i]);
			}
			i++;
		}
		Vector3 _distanceToDog = Vector3.zero;
		i = 0;
		while (i < flockSheeps.Count) {
			_distanceToDog = flockSheeps [i].transform.position - flockSheeps [i].dog_go.transform.position ;

			flockSheeps[i].sheepBody.isKinematic = false;
			flockSheeps[i].scared = false;
			flockSheeps [i].countToNormal = false;
			flockSheeps [i].actingAlone = false;
			flockSheeps [i].obstacleFound = false;
			flockSheeps[i].hearTheDogBarking = true;
			flockSheeps[i].DoStopHearDogBarking();
			flockSheeps [i].rX = _distanceToDog.x ;
			flockSheeps [i].rZ = _distanceToDog.z ;
			i++;
		}

	}

	/// <summary>
	/// Claims the first free slot, marks it with its id i+1 and returns that id. For example,
	/// [1,-1,3] becomes [1,2,3] and 2 is returned. If no slot is free, it returns -1.
	/// </summary>
	private int FindFreeIDFlock(){
		int freeID = -1;
		for (int i = 0; i < idFlocks.Length &&  freeID == -1; i++) {			
			if (idFlocks.Length == 0) {
				freeID = 1;
			} else if(idFlocks [i] == -1){

				idFlocks [i] = i + 1;
				freeID = idFlocks [i];
			}
		}
		return freeID;
	}	
}
