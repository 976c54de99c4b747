/*
 * Plays one-shot sound effects on this object's AudioSource, each at its own fixed volume.
 * make_explosion spawns the explosion prefab at a position it is given; car_AI sends such
 * positions to the main camera through SendMessage.
 */
using UnityEngine;
using System.Collections;

public class play_audio : MonoBehaviour
{
		public Transform explosion_pos;
		public GameObject destroy_explosion;
	
		public AudioClip brake_sound, horn_sound, crash_sound, accident_sound,close_call_sound,missile_fire,missile_no_avail,car_explosion,gear_up,gear_down;
		private Transform player;
	
		private bool flag=false;
		public float speed_frames =0.5f;
		
		// Use this for initialization
		void Start ()
		{
				player = GameObject.FindGameObjectWithTag ("Player").transform;
			
		}
   
		
		// Update is called once per frame
		void Update ()
		{
		
		}
	
		public void play_brake_sound()
		{
				// The second PlayOneShot argument scales the clip's volume, so 1.0 plays the clip
				// at full level.
				gameObject.audio.PlayOneShot(brake_sound, 1.0f);
		}
		public void play_horn_sound()
		{
				gameObject.audio.PlayOneShot (horn_sound, 1.0f);
		}
		public void play_crash_sound()
		{
				gameObject.audio.PlayOneShot(crash_sound, 1.0f);
		}
		public void play_accident_sound()
		{
			// With no volume argument, PlayOneShot uses the default scale of 1.
			gameObject.audio.PlayOneShot(accident_sound);
		}
		public void  play_close_call_sound()
		{
				gameObject.audio.PlayOneShot (close_call_sound,.3f);
		}
	
		public void play_missile_fire_sound()
		{
				gameObject.audio.PlayOneShot(missile_fire,.6f);
		}
		public void play_missile_no_avail()
		{
				gameObject.audio.PlayOneShot(missile_no_avail,.6f);
		}
		public void play_explosion_sound()
		{
				gameObject.audio.PlayOneShot(car_explosion,.7f);
		}

		public void play_gear_up()
		{
				gameObject.audio.PlayOneShot(gear_up,.2f);
		}

		public void play_gear_down()
		{
		gameObject.audio.PlayOneShot(gear_down,.5f);
		}

////////////////////////////////////// CAR END ////////////////////////////
	
		public void make_explosion(Vector3 car_pos)
		{
				// Spawns the explosion prefab unrotated at the given car position.
				Instantiate (destroy_explosion, car_pos, Quaternion.identity);
				flag =true;
				
		}
 
	
		IEnumerator make_normal()
		{
				yield return new WaitForSeconds(0.2f);
				flag =true;
		}

}
