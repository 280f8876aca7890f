using UnityEngine;

/// <summary>
/// Sends whispers to the scene's Spk_Ambient, either all at once or one every addingInterval
/// seconds.
/// </summary>
public class Spk_WhisperMaker : MonoBehaviour 
{
		//the "Spk_WhisperMaker" is an autonomous speaker, that does not need other external management.
		//only needs a Spk_Ambient in the scene.
		//yet, this speaker is so annoying when a sound is repeat and stop for unlimited. so this speaker helps the whisper not to stop generating.
	
		[Header("main")]
		public AudioClip[] whispers;
		public float[] volume;
		public float[] length;
		public float[] interval;
		public float[] intervalOffset;
		private bool turnedOn;
		private int curId;
		[Header("options")]
		public float addingInterval; // interval between whisper generation
		private float aiTimer;
		/// <summary>
		/// i is a shared field used by both the loops in TurnOn and those in ResetArrays.
		/// </summary>
		private int i; // terrible..

		[Header("debug")]
		public bool turnOn;

		void Start ()
		{}
		
		void Update ()
		{
				if (turnedOn)
				{
						aiTimer -= Time.deltaTime;
						
						if (aiTimer <= 0)
						{
								Spk_Ambient amb = FindObjectOfType<Spk_Ambient>();
								
								// A null entry is skipped but still uses up its time slot.
								if (whispers[curId] != null)
								{
										amb.AddWhisper(whispers[curId], volume[curId], length[curId], interval[curId], intervalOffset[curId]);
								}

								curId += 1;
								
								// With 4 whispers, indices 1..3 are added addingInterval apart,
								// then the maker stops.
								if (whispers.Length > curId)
								{ // does not meet the last array
										aiTimer = addingInterval;
								}
								else
								{	// meet the last array
										turnedOn = false;
								}
						}
				}
		}

		public void TurnOn()
		{
				// A zero or negative interval sends every whisper in the same frame.
				if (addingInterval <= 0.0f)
				{	//if adding intervals are not work
						Spk_Ambient amb = FindObjectOfType<Spk_Ambient>();
						ResetArrays();

						for(i = 0; i < whispers.Length; i++)
						{	// generate all whispers once
								if (whispers[i] != null)
								{
										amb.AddWhisper(whispers[i], volume[i], length[i], interval[i], intervalOffset[i]);
								}
						}
				}
				else
				{	// if adding intervals takes a place
						Spk_Ambient amb = FindObjectOfType<Spk_Ambient>();
						ResetArrays();
					
						//instantly generate current id
						if (whispers[0] != null)
						{
								amb.AddWhisper(whispers[0], volume[0], length[0], interval[0], intervalOffset[0]);
						}
						
						//write down next id, in Update()
						if (whispers.Length > 1)
						{	//Update() when next id is not null/closed
								curId = 1;
								aiTimer = addingInterval;
								turnedOn = true;
						}
				}
		}
		
		/// <summary>
		/// Pads each parameter array to whispers.Length by repeating its last value. For example,
		/// volume {0.5, 0.8} with 4 whispers becomes {0.5, 0.8, 0.8, 0.8}. An empty parameter array
		/// fails at index -1.
		/// </summary>
		private void ResetArrays()
		{
				if (volume.Length < whispers.Length)
				{	// add values to volume[], referring last array
						float[] newArray = new float[whispers.Length];
						volume.CopyTo(newArray, 0);
						
						for(i = volume.Length; i < newArray.Length; i++)
						{
								newArray[i] = volume[volume.Length-1];
						}
						
						volume = new float[newArray.Length];
						
						newArray.CopyTo(volume, 0);
				}
				if (length.Length < whispers.Length)
				{	// add values to length[], referring last array
						float[] newArray = new float[whispers.Length];
						length.CopyTo(newArray, 0);
						
						for(i = length.Length; i < newArray.Length; i++)
						{
								newArray[i] = length[length.Length-1];
						}

						length = new float[newArray.Length];
					
						newArray.CopyTo(length, 0);
				}
				if (interval.Length < whispers.Length)
				{	// add values to interval[], referring last array
						float[] newArray = new float[whispers.Length];
						interval.CopyTo(newArray, 0);
						
						for(i = interval.Length; i < newArray.Length; i++)
						{
								newArray[i] = interval[interval.Length-1];
						}

						interval = new float[newArray.Length];
					
						newArray.CopyTo(interval, 0);
				}
				if (intervalOffset.Length < whispers.Length)
				{	// add values to intervalOffset[], referring last array
						float[] newArray = new float[whispers.Length];
						intervalOffset.CopyTo(newArray, 0);
						
						for(i = intervalOffset.Length; i < newArray.Length; i++)
						{
								newArray[i] = intervalOffset[intervalOffset.Length-1];
						}

						intervalOffset = new float[newArray.Length];
					
						newArray.CopyTo(intervalOffset, 0);
				}
		}
}
