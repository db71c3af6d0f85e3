/*
 * Wraps a ParticleSystem prefab so it can be parented, layered, played, stopped and pulled toward
 * a point. Initiate parents it, collects every ParticleSystem in its hierarchy and gives their
 * renderers one sorting order. The play and stop methods act on that list and fall back to the
 * root system when the list is empty. Once an attraction is set, LateUpdate moves the root
 * system's live particles toward the target each frame.
 */
using System.Collections;
using System.Collections.Generic;
using com.zalrotor.airong.utils.view;
using com.zalrotor.domain.asset;
using com.zalrotor.domain.extensions;
using UnityEngine;

namespace com.zalrotor.domain.ui.d2
{
	public class ZalrotorParticle : ZalrotorComponent
	{

		public const bool LOG = false;

		public delegate void EndParticle ();
		public EndParticle finish;

		public enum ParticleType { DEFAULT, ATTRACT }; 
		private ParticleType pType = ParticleType.DEFAULT;

		public ParticleSystem current;

		Transform attractPoint;
		Vector3 attractPos;
		float attractionForce;

        /// <summary>
        /// IsAlive(true) includes child systems, so this stays true while any of them still has
        /// particles.
        /// </summary>
        public bool IsAlive { get { return current != null && (current != null && current.IsAlive(true)); } }

		private ParticleSystem.Particle[] mParticles;

		public readonly List<ParticleSystem> childrenParticleSystems = new List<ParticleSystem>();

        Renderer render = null;

		void Awake ()
		{
			current = GetComponent<ParticleSystem> ();
			if (current == null)
				return;

			render = current.GetComponent<Renderer> ();

			if (render == null || render.sharedMaterial == null)
				return;

			// Reassigns the material's shader to whatever Shader.Find returns for the same shader
			// name; nothing changes if none is found.
			Shader shader = Shader.Find (render.sharedMaterial.shader.name);
			if (shader)
				render.sharedMaterial.shader = shader;
		}

        public void ChangeMaterial(Material mt)
        {
            render.sharedMaterial = mt;
        }

        public ZalrotorParticle Initiate (Transform container, int orderInLayer = 0) {

            childrenParticleSystems.Clear();

            transform.SetParent(container);
            transform.localPosition = new Vector3(0, 0, 0);
            transform.Rotate (new Vector3 (0, 0, 0));

			transform.AddShadersToObject (true);
            // GetComponentsInChildren also returns this object's own ParticleSystem, so current
            // ends up in the list.
            SearchForPs(GetComponentsInChildren<ParticleSystem>(), orderInLayer);

			return this;
		}

        void SearchForPs (ParticleSystem[] ps, int orderInLayer) 
        {
            if (ps == null)
                return;

            foreach (ParticleSystem p in ps)
            {
                childrenParticleSystems.Add(p);
                p.GetComponent<Renderer>().sortingOrder = orderInLayer;
            }
        }

        /// <summary>
        /// Depth-first walk that records systems and sets the sorting order of every renderer, not
        /// only particle renderers.
        /// </summary>
        void SearchForObjects (Transform tt, int orderInLayer) {
			ParticleSystem ps = tt.GetComponent<ParticleSystem> ();
			if (ps != null)
				childrenParticleSystems.Add (ps);

            Renderer r = tt.GetComponent<Renderer>();
            if(r!=null)
                r.sortingOrder = orderInLayer;

            foreach (Transform obj in tt)
                SearchForObjects(obj, orderInLayer);
		}

        public void PlayParticles(bool loops = false, float delay=0f)
        {
            StartCoroutine(Play(loops, delay));
        }

        IEnumerator Play(bool loops, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Without a prior Initiate the list is empty, so only the root system plays and its
            // loop setting is left untouched.
            if (childrenParticleSystems.Count == 0 && current != null)
                current.Play();
            if (childrenParticleSystems == null)
                yield break;
            foreach (ParticleSystem ps in childrenParticleSystems) {
                if (ps == null)
                    continue;

                ParticleSystem.MainModule psmm = ps.main;
                psmm.loop = loops;
                ps.Play();
            }
        }

        public void StopParticles () 
        {
            foreach (ParticleSystem ps in childrenParticleSystems) {
                ps?.Stop();
            }

            if (childrenParticleSystems.Count == 0 && current != null)
                current.Stop();
        }

        public void ForceStopParticles()
        {
            foreach (ParticleSystem ps in childrenParticleSystems)
            {
                ps.Stop();
                // Unlike StopParticles, this also deactivates each system's game object.
                ps.gameObject.SetActive(false);
            }

            if (childrenParticleSystems.Count == 0 && current != null)
            {
                current.Stop();
                current?.gameObject.SetActive(false);
            }
        }

		public void SetAttraction(Transform point, float force = 2f){
			pType = ParticleType.ATTRACT;
			attractPoint = point;
			attractionForce = force;
		}

		/// <summary>
		/// attractPoint is not cleared here, so a Transform set earlier still takes priority over
		/// this position.
		/// </summary>
		public void SetAttraction(Vector3 point, float force = 2f){
			pType = ParticleType.ATTRACT;
			attractPos = point;
			attractionForce = force;
        }

        void LateUpdate ()
        {
		    if(pType == ParticleType.ATTRACT && current != null){
                if (!current.isPlaying)
                    return;

                // The buffer is reallocated only when it is smaller than maxParticles and is
                // reused otherwise.
                if (mParticles == null || mParticles.Length < current.main.maxParticles)
                    mParticles = new ParticleSystem.Particle[current.main.maxParticles];

                int particleCount = current.GetParticles(mParticles);
				Vector3 pos =  (attractPoint != null ? attractPoint.position : attractPos);
                if (current.main.simulationSpace == ParticleSystemSimulationSpace.Local)
                    pos = current.transform.InverseTransformPoint(pos);
                for (int i = 0; i < particleCount; ++i)
                {
                    // Each particle moves at most deltaTime times force times 10 units; with force
                    // 2 at 60 fps that is about 0.33 units per frame.
                    mParticles[i].position = Vector3.MoveTowards(mParticles[i].position, pos, Time.deltaTime * (attractionForce* 10));
                }

                current.SetParticles(mParticles, particleCount);
            }
        }
    }
}
