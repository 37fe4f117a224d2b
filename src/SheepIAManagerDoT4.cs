/*
 * Drives a herd of sheep rigidbodies and a dog rigidbody on each physics step. FixedUpdate first
 * runs dogMove, which only turns, damps, caps and animates the dog. It then runs processForces,
 * which on every nth step rebuilds each sheep's force from noise, neighbouring sheep, repelers and
 * two dog positions, and on the steps between reapplies the stored force. Each sheep's
 * frightenedPercent picks and blends two neighbouring entries of sheepsFrightenedStatuses, and
 * that blend sets the ranges and strengths of the forces. Sheep-to-dog distances gathered in one
 * full pass become orientation values on the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SheepIAManagerDoT4 : MonoBehaviour
{
	/// <summary>
	/// Tuning set for one fear level: ranges, exponents and caps for sheep attraction and
	/// repulsion, dog repulsion, noise, rotation and speed. processForces interpolates two of these
	/// per sheep through mergeStatuses; with the defaults, attraction covers 1 to 10 units and
	/// repulsion covers 0 to 1.
	/// </summary>
	[Serializable]
	public class SheepFrightenedStatus
	{
		public float sheepsRepulsiveFactor = 1.0f;
		public float sheepsRepulsiveFactorExponent = 2.0f;
		public float sheepsRepulsiveMinDistance;
		public float sheepsRepulsiveMaxDistance = 1.0f;
		public float sheepsRepulsiveMaxForce = 10.0f;
		// --------------------
		public float sheepsAtractiveFactor = 1.0f;
		public float sheepsAtractiveFactorExponent = 2.0f;
		public float sheepsAtractiveMinDistance = 1.0f;
		public float sheepsAtractiveMaxDistance = 10.0f;
		public float sheepsAtractiveMaxForce = 10.0f;
		// --------------------
		public float sheepsMaxForce = 10000.0f;
		/// <summary>
		/// Weight of the velocity when the sheep's up vector is blended toward its heading; 0.1
		/// moves it a tenth of the way per call.
		/// </summary>
		public float sheepsRotationFilter = 0.1f;
		/// <summary>
		/// Chance per full pass that a sheep picks a new noise direction; between picks the old
		/// noiseForce keeps being applied.
		/// </summary>
		public float sheepsnoiseForceChangeProbability = 0.05f;
		public float sheepsnoiseForceMagnitude = 1.0f;
		public float sheepsMaxVelocity = 1.0f;
		// DOG REPULSIVE (affects to sheeps)
		public float dogRepulsiveFactor = 1.0f;
		public float dogRepulsiveFactorExponent = 2.0f;
		public float dogRepulsiveMinDistance;
		public float dogRepulsiveMaxDistance = 10.0f;
		public float dogRepulsiveMaxForce = 10.0f;

	}

    private float disobeyX = 0;
    private float disobeyY = 0;
    
    // Dog stuff
    private Vector2 dogMoveX = new Vector2(1,0);
    private Vector2 dogMoveY = new Vector2(0,1);
    private float lastDogStepTime = 0;
    /// <summary>
    /// Reset to zero on every dogMove call and not otherwise written here.
    /// </summary>
    public Vector2 dogForces = Vector2.zero;
    public Animator dogAnim;
    public float dogMovementThreshold = 0.1f;
    public float dogRotationFilter = 0.1f;
    public float dogAnimSpeed = 0.5f;
    
    public float dogMaxVelocity = 1.0f;
	/// <summary>
	/// Copy of the dog's velocity after the cap of 0.9 × dogMaxVelocity in dogMove.
	/// </summary>
	public Vector2 dogVelocity = Vector2.zero;
	/// <summary>
	/// enabledOrientPosition and the sheepOrient* values are orientation stats: a full pass
	/// accumulates sheep-to-dog distances and the positions of near sheep, and the next step turns
	/// them into a threshold and an offset.
	/// </summary>
	private bool enabledOrientPosition;
	private float sheepOrientNearerDistance;
	private float sheepOrientMeanDistance;
	private float sheepOrientFartherDistance;


	/// <summary>
	/// Dog position captured each step, just before the accumulators are cleared.
	/// </summary>
	private Vector3 dogOrientPosition = Vector3.zero;
	private Vector3 sheepOrientPosition = Vector3.zero;
	private Vector3 sheepOrientMeanPosition = Vector3.zero;
	private float sheepOrientMeanPositionCount = 1;
	/// <summary>
	/// Distance below which a sheep counts toward sheepOrientMeanPosition. It is replaced by the
	/// mean sheep-to-dog distance of the previous full pass, or by 1e9 when no sheep were measured,
	/// in which case every sheep counts.
	/// </summary>
	private float sheepOrientThresholdDistance = 10.0f;
	private float sheepOrientMeanDistanceCount = 1;
    // State
	public float filterFrightened = 0.01f;
	public float distanceFrightenedMultiplier = 1.0f;
	/// <summary>
	/// Fear from the dog is distanceFrightenedMultiplier × distance^exponent; with -1 and a
	/// multiplier of 1, a sheep 4 units away gets 0.25.
	/// </summary>
	public float distanceFrightenedExponent = -1.0f;
	public float distanceFrightenedNormalMultiplierFilter = 0.005f;
	/// <summary>
	/// On every step distanceFrightenedMultiplier eases toward this value by the filter fraction;
	/// going from 10 toward 1 with 0.005, it becomes 9.955.
	/// </summary>
	public float distanceFrightenedNormalMultiplier = 1.0f;
	public float distanceFrightenedBarkMultiplierFilter = 0.3f;
	public float distanceFrightenedBarkMultiplier = 10.0f;


    // General IA stuff
    protected const int sheepsMaxCount = 100;
    

    // Dog iteration stuff
    private int completeForcesProcessing = 0;
    /// <summary>
    /// A full force pass runs once every nth FixedUpdate call. A value of 1 or less makes every
    /// call a full pass.
    /// </summary>
    public int nth = 5;

    // Sheeps stuff
    public GameObject sheepsGroup;
	/// <summary>
	/// Clamped to 0–1 at each full pass, before any sheep's fear eases toward it.
	/// </summary>
	public float defaultFrightened = 0 ; // 0-1

 	public float sheepSoundProbability = 0.1f;   

    public float sheepSharedRandomForceMultiplierVariance = 0.1f;
    public float sheepSharedMaxForceMultiplierVariance = 0.2f;
    public float sheepSharedMaxVelocityMultiplierVariance = 0.2f;
	public float sheepSharedRotationFilterMultiplierVariance = 0.2f;

	/// <summary>
	/// When two sheep are closer than the max distance and their velocities differ by more than the
	/// min difference, then with the given probability per pair per full pass, sheep i's velocity
	/// moves this fraction toward sheep j's.
	/// </summary>
	public float sheepsVelocityTransferenceFilter = 0.2f;
	public float sheepsVelocityTransferenceMaxDistance = 3.0f;
	public float sheepsVelocityTransferenceMinDiference = 0.5f;
	public float sheepsVelocityTransferenceProbability = 0.1f;

    public float sheepMovementThreshold = 0.1f;    
    public float sheepAnimSpeed = 1.0f;
    
	/// <summary>
	/// Used only when sheepsFrightenedStatuses is empty; its dog repulsion fields are then
	/// overwritten from this component's dogRepulsive* fields.
	/// </summary>
	public SheepFrightenedStatus sheepsDefaultFrightenedStatus;
	/// <summary>
	/// Ordered by fear: frightenedPercent 0 selects index 0 and 1 selects the last entry. The full
	/// pass reads its Length, so it must be assigned.
	/// </summary>
	public SheepFrightenedStatus[] sheepsFrightenedStatuses;

	/// <summary>
	/// One entry per child of sheepsGroup, filled by InitSheeps; null until Start runs.
	/// </summary>
	protected SheepDescriptor[] sheeps;

	/// <summary>
	/// Per-sheep runtime state; its multipliers scale the shared status limits for that sheep only.
	/// </summary>
	public class SheepDescriptor
	{
		public Rigidbody rigidbody;
		public Animator sheepAnim;

		/// <summary>
		/// Persistent wander force, repicked at random, that forms the base of each full-pass
		/// force.
		/// </summary>
		public Vector2 noiseForce = Vector2.zero;

		/// <summary>
		/// Kept in 0–1 when it is read, but dog proximity can push it above 1 between passes; the
		/// next full pass clamps it.
		/// </summary>
		public float frightenedPercent = 0;
		/// <summary>
		/// Has no initializer and InitSheeps does not set it, so the random push stays zero until
		/// this field is given a value.
		/// </summary>
		public float randomForceMultiplier;
		public float maxForceMultiplier = 1;
		public float maxVelocityMultiplier = 1;
		public float rotationFilterMultiplier = 1;

		public float sheepPauseAngularVelocity;
		public Vector2 sheepPauseVelocity = Vector2.zero;

		/// <summary>
		/// Force computed at the last full pass and added again on each step in between.
		/// </summary>
		public Vector2 lastForce = Vector2.zero;
	}


    // Dog repulsive stuff (does not affects to dog)
    public float dogRepulsiveMinDistance;

	/// <summary>
	/// These dogRepulsive* values reach the sheep only through sheepsDefaultFrightenedStatus, when
	/// sheepsFrightenedStatuses is empty.
	/// </summary>
	public float dogRepulsiveFactor = 1.0f;
	public float dogRepulsiveFactorExponent = 2.0f;
	public float dogRepulsiveMaxDistance = 10.0f;
	public float dogRepulsiveMaxForce = 10.0f;


    /// <summary>
    /// Repelers push sheep with the same distance law as the dog, but with these fixed values
    /// instead of the fear-blended status.
    /// </summary>
    public float repelersRepulsiveFactor = 1;
    public float repelersRepulsiveFactorExponent = 2;
    public float repelersRepulsiveMinDistance = 1;
    public float repelersRepulsiveMaxDistance = 10;
    public float repelersRepulsiveMaxForce = 10.0f;

	// Repelers limit
	public Rigidbody dog;	// the to-be-controled one
    protected const int repelersMaxCount = 100;
    /// <summary>
    /// A null array and null entries are skipped.
    /// </summary>
    public GameObject[] repelers;

	private void Start()
	{
		InitSheeps();
	}

	/// <summary>
	/// dogMove runs first, so the dog is turned and its speed capped before the sheep forces read
	/// its position.
	/// </summary>
	private void FixedUpdate()
	{
		processForces(dogMove());
	}

    /// <summary>
    /// Counts completeForcesProcessing down on each call. When it reaches 0 it reloads nth and runs
    /// the full pass; otherwise it runs the light pass. With nth 5 and the counter starting at 0,
    /// call 1 is full, calls 2–5 are light and call 6 is full again.
    /// </summary>
    private void processForces(Vector3 dogForce)
    {
		Vector2 dif;
		float mag;

		// Created fresh on each call and overwritten per sheep in the full pass. In light passes
		// it keeps its initializers, so a rotation filter of 0.1 and a max velocity of 1.0 apply
		// there.
		SheepFrightenedStatus frightenedStatusMix = new SheepFrightenedStatus();

		// --------------------------
		// NOT EVERI NTH
		if(completeForcesProcessing == nth)
		{
			// Runs on the step right after a full pass, while the accumulators still hold that
			// pass's sums; it must stay before the resets below.
			if(sheepOrientMeanDistanceCount >0)
			{
				sheepOrientThresholdDistance = sheepOrientMeanDistance/sheepOrientMeanDistanceCount;
			}
			else
			{
				sheepOrientThresholdDistance = 1e9f;
			}

			enabledOrientPosition = true;

			if(sheepOrientMeanPositionCount>0)
			{
				// Offset from the dog to the mean position of sheep nearer than the threshold;
				// when no sheep qualified, enabledOrientPosition is switched off.
				sheepOrientPosition = sheepOrientMeanPosition/sheepOrientMeanPositionCount - dog.transform.position;
			}
			else
			{
				enabledOrientPosition = false;
			}
		}
		else
		{
		}

		// not every nth
		// preparing for the EVERY NTH stupff
		dogOrientPosition = dog.transform.position;
		// Accumulators are cleared on every step, so only the sums from a full pass survive to the
		// next step's check. The nearer distance starts at 1e9 so that any real distance replaces
		// it. After this, distanceFrightenedMultiplier eases toward its normal value on every
		// step.
		sheepOrientMeanDistance = 0;
		sheepOrientMeanDistanceCount = 0;
		sheepOrientMeanPosition = Vector3.zero;
		sheepOrientMeanPositionCount = 0;
		sheepOrientNearerDistance = 1e9f;
		sheepOrientFartherDistance = 0;

		// ------------------------
		// NOT EVERY NTH
		// this local mixing multiplier applyes anyway	
		distanceFrightenedMultiplier  = (1 - distanceFrightenedNormalMultiplierFilter) * distanceFrightenedMultiplier + distanceFrightenedNormalMultiplierFilter*distanceFrightenedNormalMultiplier;
		
		completeForcesProcessing--;
        if(completeForcesProcessing <= 0)
        {
            completeForcesProcessing = nth;
            if(sheeps != null)
			{
	         	// -------------------------
	         	// EVERY NTH
				// Clamp default frightened
				//  --------------------------------------------
				if(defaultFrightened<0)
				{
					defaultFrightened = 0;
				}
				if(defaultFrightened>1)
				{
					defaultFrightened = 1;
				}
				// --------------------------------------------
					
				// --------------------------------------------
				// --------------------------------------------
            	for(int i = 0; i < sheeps.Length; i++)
				{	
					if(sheeps[i] != null)
					{
						// ------------------------------------
						// frightening forces
						float sheepNewFrightenedPercent = sheeps[i].frightenedPercent;

						// ----
						// Clamping per sheep
						if(sheepNewFrightenedPercent < 0)
						{
							sheepNewFrightenedPercent = 0;
						}
						if(sheepNewFrightenedPercent > 1)
						{
							sheepNewFrightenedPercent = 1;
						}
						// ----
						// default
						sheepNewFrightenedPercent = (1 - filterFrightened) * sheepNewFrightenedPercent + filterFrightened*defaultFrightened;
						// -----
						
						float currentSheepFrightenedFloat = sheepNewFrightenedPercent * (sheepsFrightenedStatuses.Length-1);

						// The stored fear has been clamped to 0–1 and eased toward
						// defaultFrightened; currentSheepFrightenedFloat maps it onto the range of
						// status indices.
						sheeps[i].frightenedPercent = sheepNewFrightenedPercent;

						// RESET ANIM
						if(sheeps[i].sheepAnim != null)
						{
							makeSheepAnim(sheeps[i].sheepAnim, sheeps[i].rigidbody.velocity.magnitude);
						}
						// ------------------------------------

						if(sheepsFrightenedStatuses.Length > 0)
						{
							// Floor and ceil pick the two statuses around the scaled fear, and the
							// fraction becomes the mix. With 3 statuses and fear 0.75, the float
							// is 1.5, so statuses 1 and 2 are mixed at 0.5. Fear is in 0–1, so
							// both indices stay in range; with one status both are 0.
							int sheepPreviousFrightenedStatusIndex = Mathf.FloorToInt(currentSheepFrightenedFloat);
							int sheepNextFrightenedStatusIndex = Mathf.CeilToInt(currentSheepFrightenedFloat);

							currentSheepFrightenedFloat -= Mathf.Floor(currentSheepFrightenedFloat);
							
							mergeStatuses(ref frightenedStatusMix, ref sheepsFrightenedStatuses[sheepPreviousFrightenedStatusIndex], ref sheepsFrightenedStatuses[sheepNextFrightenedStatusIndex], currentSheepFrightenedFloat);
						
						}
						else
						{
							// Without fear levels, the component's dog repulsion values are copied
							// into the default status, and a merge with mix 0 copies that status
							// whole into the mix.
							sheepsDefaultFrightenedStatus.dogRepulsiveFactor = dogRepulsiveFactor;
							sheepsDefaultFrightenedStatus.dogRepulsiveFactorExponent = dogRepulsiveFactorExponent;
							sheepsDefaultFrightenedStatus.dogRepulsiveMinDistance = dogRepulsiveMinDistance;
							sheepsDefaultFrightenedStatus.dogRepulsiveMaxDistance = dogRepulsiveMaxDistance;
							sheepsDefaultFrightenedStatus.dogRepulsiveMaxForce = dogRepulsiveMaxForce;
							
							mergeStatuses(ref frightenedStatusMix, ref sheepsDefaultFrightenedStatus, ref sheepsDefaultFrightenedStatus, 0);
						}


						// change noise force direction?
						if(UnityEngine.Random.value < frightenedStatusMix.sheepsnoiseForceChangeProbability) // default: 0.05
						{
							// Each component is uniform in -1 to 1 before scaling, so the noise
							// has a random length of up to magnitude × √2.
							sheeps[i].noiseForce = new Vector2(UnityEngine.Random.value * 2 - 1,UnityEngine.Random.value * 2 - 1) * frightenedStatusMix.sheepsnoiseForceMagnitude;
						}

						Vector2 currentForce = sheeps[i].noiseForce;

						// ------------------------------------
						// ------------------------------------
						// sheeps forces
						for(int j = 0; j < sheeps.Length; j++)
						{
							if(sheeps[j] != null && i != j)
							{
								// dif points from sheep i toward sheep j. Assigning the Vector3
								// difference to a Vector2 drops z, so every range check uses
								// planar distance.
								dif = sheeps[j].rigidbody.transform.position - sheeps[i].rigidbody.transform.position;
								mag = dif.magnitude;
								// Attraction is tested first, so where its range overlaps the
								// repulsion range a neighbour attracts. The force is
								// 1/distance^exponent toward j: at distance 2 with exponent 2 it
								// is 0.25, then capped, then scaled by the factor.
								if(mag > frightenedStatusMix.sheepsAtractiveMinDistance  && mag < frightenedStatusMix.sheepsAtractiveMaxDistance)
								{
									Vector2 sheepsForce = dif.normalized/Mathf.Pow(dif.magnitude,frightenedStatusMix.sheepsAtractiveFactorExponent);
									if(sheepsForce.magnitude > frightenedStatusMix.sheepsAtractiveMaxForce)
									{
										sheepsForce = sheepsForce.normalized * frightenedStatusMix.sheepsAtractiveMaxForce;
									}
									currentForce += sheepsForce * frightenedStatusMix.sheepsAtractiveFactor;
								}
								else if(mag > frightenedStatusMix.sheepsRepulsiveMinDistance && mag < frightenedStatusMix.sheepsRepulsiveMaxDistance)
								{

									// Negated to push i away from j; as with attraction, the cap
									// comes before the factor.
									Vector2 sheepsForce = -dif.normalized/Mathf.Pow(dif.magnitude,frightenedStatusMix.sheepsRepulsiveFactorExponent);
									if(sheepsForce.magnitude > frightenedStatusMix.sheepsRepulsiveMaxForce)
									{
										sheepsForce = sheepsForce.normalized * frightenedStatusMix.sheepsRepulsiveMaxForce;
									}
									currentForce += sheepsForce * frightenedStatusMix.sheepsRepulsiveFactor;
								}


								if(mag < sheepsVelocityTransferenceMaxDistance && UnityEngine.Random.value < sheepsVelocityTransferenceProbability)
								{
									if((sheeps[j].rigidbody.velocity - sheeps[i].rigidbody.velocity).magnitude > sheepsVelocityTransferenceMinDiference)
									{
										// With filter 0.2, velocities of (1,0) for sheep i and
										// (0,1) for sheep j give sheep i (0.8,0.2). This check
										// runs whether or not the force ranges above matched.
										sheeps[i].rigidbody.velocity = (sheeps[i].rigidbody.velocity * (1f - sheepsVelocityTransferenceFilter)) + (sheeps[j].rigidbody.velocity*sheepsVelocityTransferenceFilter);
									}
								}
							}
							else
							{
							}
						}
						// ------------------------------------
						// ------------------------------------
						// repelers forces
						if(repelers != null)
						{
							for(int j = 0; j < repelers.Length; j++)
							{
								if(repelers[j] != null)
								{
									// dif points from the repeler to the sheep, so the force
									// pushes the sheep away; the factor is applied after the cap.
									dif = sheeps[i].rigidbody.transform.position-repelers[j].gameObject.transform.position;
									mag = dif.magnitude;
									if(mag > repelersRepulsiveMinDistance && mag < repelersRepulsiveMaxDistance)
									{
										Vector2 repelerForce = dif.normalized/Mathf.Pow(dif.magnitude,repelersRepulsiveFactorExponent);
										if(repelerForce.magnitude > repelersRepulsiveMaxForce)
										{
											repelerForce = repelerForce.normalized * repelersRepulsiveMaxForce;
										}
										currentForce += repelerForce * repelersRepulsiveFactor;
									}
								}
								else
								{
								}
							}
						}
						// ------------------------------------
						// ------------------------------------
						// orientation
						dif = sheeps[i].rigidbody.transform.position - dog.transform.position;
						// Every sheep's distance to the dog feeds the mean that becomes the next
						// threshold; only sheep nearer than the current threshold add to the mean
						// position.
						mag = dif.magnitude;
						if(mag < sheepOrientNearerDistance)
						{
							sheepOrientNearerDistance = mag;
						}
						if(mag > sheepOrientFartherDistance)
						{
							sheepOrientFartherDistance = mag;
						}

						if(mag < sheepOrientThresholdDistance)
						{
							sheepOrientMeanPosition += sheeps[i].rigidbody.transform.position;
							sheepOrientMeanPositionCount+=1.0f;
						}
						sheepOrientMeanDistance += mag;
						sheepOrientMeanDistanceCount++;

						// ------------------------------------
						// ------------------------------------
						
						// dog frightened forces
						dif = sheeps[i].rigidbody.transform.position - dog.transform.position;
						// Fear from distance to the dog can only raise the sheep's fear. mag > 0
						// keeps the negative exponent from giving infinity at distance 0. A raised
						// value changes the status blend only from the next full pass.
						mag = dif.magnitude;
						// fear from distance to dog
						float newSheepFrightPercentDog = distanceFrightenedMultiplier * Mathf.Pow(mag, distanceFrightenedExponent);

						// aply only if greater
						if(mag > 0 && newSheepFrightPercentDog > sheepNewFrightenedPercent)
						{
							sheeps[i].frightenedPercent = sheepNewFrightenedPercent = newSheepFrightPercentDog;
						}

						
						if(mag > frightenedStatusMix.dogRepulsiveMinDistance && mag < frightenedStatusMix.dogRepulsiveMaxDistance)
						{
							// Unlike the sheep and repeler forces, the factor here is applied
							// before the cap, so the cap bounds the scaled force.
							Vector2 dogRepulsiveForce = dif.normalized * (frightenedStatusMix.dogRepulsiveFactor/Mathf.Pow(dif.magnitude,frightenedStatusMix.dogRepulsiveFactorExponent));
							if(dogRepulsiveForce.magnitude > frightenedStatusMix.dogRepulsiveMaxForce)
							{
								dogRepulsiveForce = dogRepulsiveForce.normalized * frightenedStatusMix.dogRepulsiveMaxForce;
							}
							currentForce += dogRepulsiveForce;
						}

						// dog barking

						// dog barking frightened forces
						dif = sheeps[i].rigidbody.transform.position - Singleton<GameManager>.Instance.dogBody.gameObject.transform.position;
						mag = dif.magnitude;
						// fear from distance to dog
						float newSheepFrightPercentBarking = distanceFrightenedMultiplier * Mathf.Pow(mag, distanceFrightenedExponent);

						// aply only if greater
						if(mag > 0 && newSheepFrightPercentBarking > sheepNewFrightenedPercent)
						{
							sheeps[i].frightenedPercent = sheepNewFrightenedPercent = newSheepFrightPercentBarking;
						}

						if(mag > frightenedStatusMix.dogRepulsiveMinDistance && mag < frightenedStatusMix.dogRepulsiveMaxDistance)
						{
							Vector2 dogRepulsiveForce = dif.normalized * (frightenedStatusMix.dogRepulsiveFactor/Mathf.Pow(dif.magnitude,frightenedStatusMix.dogRepulsiveFactorExponent));
							if(dogRepulsiveForce.magnitude > frightenedStatusMix.dogRepulsiveMaxForce)
							{
								dogRepulsiveForce = dogRepulsiveForce.normalized * frightenedStatusMix.dogRepulsiveMaxForce;
							}
							currentForce += dogRepulsiveForce;
						}




						
						// Sheep Rotation
						if(sheeps[i].rigidbody.velocity.magnitude > sheepMovementThreshold)
						{
							// LookRotation with forward fixed on z turns the sheep within the XY
							// plane; its up vector is blended from velocity and the current up,
							// weighted by filter × rotationFilterMultiplier.
							sheeps[i].rigidbody.transform.rotation = Quaternion.LookRotation(Vector3.forward, sheeps[i].rigidbody.velocity * frightenedStatusMix.sheepsRotationFilter * sheeps[i].rotationFilterMultiplier + sheeps[i].rigidbody.transform.up * (1-frightenedStatusMix.sheepsRotationFilter * sheeps[i].rotationFilterMultiplier));
						}
						
						Vector2 randomForce = new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f);
						// normalized gives a unit direction; a zero random vector stays zero.
						currentForce += randomForce.normalized * sheeps[i].randomForceMultiplier;

						// The total force is capped at sheepsMaxForce × maxForceMultiplier and
						// then stored in lastForce, so the light passes repeat it.
						if(currentForce.magnitude > frightenedStatusMix.sheepsMaxForce * sheeps[i].maxForceMultiplier)
						{
							currentForce = currentForce.normalized * frightenedStatusMix.sheepsMaxForce * sheeps[i].maxForceMultiplier;
						}
						sheeps[i].lastForce = currentForce;
						sheeps[i].rigidbody.AddForce(currentForce);
						// Sheep Max Velocity
						if(sheeps[i].rigidbody.velocity.magnitude > frightenedStatusMix.sheepsMaxVelocity * sheeps[i].maxVelocityMultiplier)
						{
							// Caps the velocity as read now; the force just added takes effect
							// during the physics step, after this check.
							sheeps[i].rigidbody.velocity = sheeps[i].rigidbody.velocity.normalized * frightenedStatusMix.sheepsMaxVelocity * sheeps[i].maxVelocityMultiplier;
						}
					}
				}
				// ------------------------------------
				// ------------------------------------
			}
		}
		else
		{
			// NOT EVERY NTH
            if(sheeps != null)
			{
            	// Light pass: no new forces and no change to fear. Each sheep turns, receives
            	// lastForce again and is speed-capped.
            	for(int i = 0; i < sheeps.Length; i++)
				{
					if(sheeps[i] != null)
					{
						// Sheep Rotation
						if(sheeps[i].rigidbody.velocity.magnitude > sheepMovementThreshold)
						{
							sheeps[i].rigidbody.transform.rotation = Quaternion.LookRotation(Vector3.forward, sheeps[i].rigidbody.velocity * frightenedStatusMix.sheepsRotationFilter * sheeps[i].rotationFilterMultiplier + sheeps[i].rigidbody.transform.up * (1-frightenedStatusMix.sheepsRotationFilter * sheeps[i].rotationFilterMultiplier));
						}
						
						// Force
						sheeps[i].rigidbody.AddForce(sheeps[i].lastForce);
						// Sheep Max Velocity
						if(sheeps[i].rigidbody.velocity.magnitude > frightenedStatusMix.sheepsMaxVelocity * sheeps[i].maxVelocityMultiplier)
						{
							sheeps[i].rigidbody.velocity = sheeps[i].rigidbody.velocity.normalized * frightenedStatusMix.sheepsMaxVelocity * sheeps[i].maxVelocityMultiplier;
						}
					}
				}
			}
		}
	}
    
    
    // -------------------------------------------------------
    private Vector3 dogMove()
    {
        // IS DOG MOVING BY INPUT?
        Vector2 totalInput = Vector2.zero;
		dogForces.x = 0;
		dogForces.y = 0;

		// Turns the dog toward its velocity only above the threshold, so a nearly still dog keeps
		// its heading.
		if(dog.velocity.magnitude > dogMovementThreshold)
		{
			dog.transform.rotation = Quaternion.LookRotation(Vector3.forward, dog.velocity * dogRotationFilter + dog.transform.up * (1-dogRotationFilter));
		}


		// Drag is set to 0.6 on every call, overwriting any other value on the dog.
		dog.drag =  1.0f * 0.6f;
		// totalInput is still zero here, so this adds no force and dogMove returns a zero vector.
		dog.AddForce(totalInput * 1.0f);

		// The cap is 90% of dogMaxVelocity: with 1.0, a speed of 1.2 is cut to 0.9.
		if(dog.velocity.magnitude > dogMaxVelocity*0.9f)
		{
			dogVelocity = dog.velocity = dog.velocity.normalized * dogMaxVelocity * 0.9f;
		}
		else
		{
			dogVelocity = dog.velocity;
		}

		
		if(dogAnim != null)
		{
			makeDogAnim(dogAnim, dog.velocity.magnitude);
		}
		else
		{
		}

        return totalInput;
    }

	/// <summary>
	/// Switches between the "base" and "moving" layers by whether speed exceeds
	/// sheepMovementThreshold, and sets moving_speed to speed × sheepAnimSpeed. It is called only
	/// on full passes.
	/// </summary>
	private void makeSheepAnim(Animator anim, float velocity)
	{
		bool moving = velocity > sheepMovementThreshold;
		for(int i = 0; i < anim.layerCount;i++)
		{
			string name = anim.GetLayerName(i);
			if(name == "base")
			{
				anim.SetLayerWeight(i, moving ? 0 : 1);
			}
			else if(name == "moving")
			{
				anim.SetLayerWeight(i, moving ? 1 : 0);
			}
		}
		anim.SetFloat("moving_speed", sheepAnimSpeed * velocity);
	}

	/// <summary>
	/// Blends field by field: mix 0 copies src1 and mix 1 copies src2, so factors of 1 and 3 at mix
	/// 0.25 give 1.5. It does nothing if any argument is null. dst is written through its
	/// reference, so the caller's object changes.
	/// </summary>
	private void mergeStatuses(ref SheepFrightenedStatus dst, ref SheepFrightenedStatus src1, ref SheepFrightenedStatus src2, float mix)
	{
		if(dst != null && src1 != null && src2 != null)
		{
			dst.sheepsRepulsiveFactor = src1.sheepsRepulsiveFactor * (1 - mix) + src2.sheepsRepulsiveFactor*mix;
			dst.sheepsRepulsiveFactorExponent = src1.sheepsRepulsiveFactorExponent * (1 - mix) + src2.sheepsRepulsiveFactorExponent*mix;
			dst.sheepsRepulsiveMinDistance = src1.sheepsRepulsiveMinDistance * (1 - mix) + src2.sheepsRepulsiveMinDistance*mix;
			dst.sheepsRepulsiveMaxDistance = src1.sheepsRepulsiveMaxDistance * (1 - mix) + src2.sheepsRepulsiveMaxDistance*mix;
			dst.sheepsRepulsiveMaxForce = src1.sheepsRepulsiveMaxForce * (1 - mix) + src2.sheepsRepulsiveMaxForce*mix;

			dst.sheepsAtractiveFactor = src1.sheepsAtractiveFactor * (1 - mix) + src2.sheepsAtractiveFactor*mix;
			dst.sheepsAtractiveFactorExponent = src1.sheepsAtractiveFactorExponent * (1 - mix) + src2.sheepsAtractiveFactorExponent*mix;
			dst.sheepsAtractiveMinDistance = src1.sheepsAtractiveMinDistance * (1 - mix) + src2.sheepsAtractiveMinDistance*mix;
			dst.sheepsAtractiveMaxDistance = src1.sheepsAtractiveMaxDistance * (1 - mix) + src2.sheepsAtractiveMaxDistance*mix;
			dst.sheepsAtractiveMaxForce = src1.sheepsAtractiveMaxForce * (1 - mix) + src2.sheepsAtractiveMaxForce*mix;

			dst.sheepsMaxForce = src1.sheepsMaxForce * (1 - mix) + src2.sheepsMaxForce*mix;
			dst.sheepsRotationFilter = src1.sheepsRotationFilter * (1 - mix) + src2.sheepsRotationFilter*mix;
			dst.sheepsnoiseForceChangeProbability = src1.sheepsnoiseForceChangeProbability * (1 - mix) + src2.sheepsnoiseForceChangeProbability*mix;
			dst.sheepsnoiseForceMagnitude = src1.sheepsnoiseForceMagnitude * (1 - mix) + src2.sheepsnoiseForceMagnitude*mix;
			dst.sheepsMaxVelocity = src1.sheepsMaxVelocity * (1 - mix) + src2.sheepsMaxVelocity*mix;
			
			dst.dogRepulsiveFactor = src1.dogRepulsiveFactor * (1 - mix) + src2.dogRepulsiveFactor*mix;
			dst.dogRepulsiveFactorExponent = src1.dogRepulsiveFactorExponent * (1 - mix) + src2.dogRepulsiveFactorExponent*mix;
			dst.dogRepulsiveMinDistance = src1.dogRepulsiveMinDistance * (1 - mix) + src2.dogRepulsiveMinDistance*mix;
			dst.dogRepulsiveMaxDistance = src1.dogRepulsiveMaxDistance * (1 - mix) + src2.dogRepulsiveMaxDistance*mix;
			dst.dogRepulsiveMaxForce = src1.dogRepulsiveMaxForce * (1 - mix) + src2.dogRepulsiveMaxForce*mix;

		}
	}



	/// <summary>
	/// Always gives "moving" full weight and "base" zero, whatever the speed; only moving_speed
	/// follows the velocity.
	/// </summary>
	private void makeDogAnim(Animator anim, float velocity)
	{
			for(int i = 0; i < anim.layerCount;i++)
			{
				var name = anim.GetLayerName(i);
				if(name == null)
				{
					continue;
				}
				if(name.Equals("base"))
				{
					anim.SetLayerWeight(i, 0);
				}
				else if(name.Equals("moving"))
				{
						anim.SetLayerWeight(i, 1);
				}
			}
		anim.SetFloat("moving_speed", dogAnimSpeed * velocity);
	}


	/// <summary>
	/// Each child of sheepsGroup becomes one sheep, and only children present when Start runs are
	/// included. A child without a Rigidbody leaves rigidbody null, which the force passes
	/// dereference; a missing Animator is fine, since animation checks for null.
	/// </summary>
	private void InitSheeps()
	{
		sheeps = new SheepDescriptor[sheepsGroup.transform.childCount];
		for(int i = 0; i < sheepsGroup.transform.childCount; i++)
		{
			Transform currSheep = sheepsGroup.transform.GetChild(i);
			sheeps[i] = new SheepDescriptor();
			sheeps[i].rigidbody = currSheep.GetComponent<Rigidbody>();
			sheeps[i].sheepAnim = currSheep.GetComponent<Animator>();
		}		
	}
}
