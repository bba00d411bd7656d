/*
 * Shows or hides a target reticle made of a primary visual, a directional visual and a deploy GUI.
 * It remembers whether the reticle is shown and in which mode, so a repeat request with the same
 * mode does nothing. Start caches the primary particle systems and then hides everything.
 * ActivateVisuals turns the visuals on, and CleanUp turns them off and rewinds the particles.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	public class TargetReticleController : MonoBehaviour
	{
		public GameObject PrimaryVisual;
		public GameObject DirectionalVisual;
		public DeployGUIController DeployGUI;
		private ParticleSystem[] _primaryParticleSystems;
        
		private bool _isDirectional;
        
		/// <summary>
		/// Starts true so that the CleanUp call in Start really runs and hides visuals that begin
		/// active in the scene.
		/// </summary>
		private bool _isActivated = true;

		private void Start()
		{
			_primaryParticleSystems = PrimaryVisual.GetComponentsInChildren<ParticleSystem>(true);
			CleanUp();
		}
        
		public void InitializeDeployGUI(CompoundEntity entity)
		{
			if (entity != null && DeployGUI != null && DeployGUI.myCrewEntity == null)
			{
				DeployGUI.myCrewEntity = entity;
				DeployGUI.Initialize();
			}
		}
        
		public bool IsActivated()
		{
			return _isActivated;
		}

		/// <summary>
		/// With replayParticles, CleanUp first clears _isActivated, so the branch below always
		/// re-enables the visuals and the particles restart from time 0. Without it, a call in the
		/// unchanged mode while already shown changes nothing.
		/// </summary>
		public void ActivateVisuals(bool directional, bool replayParticles)
		{
			if (replayParticles)
			{
				CleanUp();
			}
            
			if (!_isActivated || directional != _isDirectional)
			{
				_isDirectional = directional;
				_isActivated = true;
				if (directional)
				{
					PrimaryVisual.SetActive(true);
					DirectionalVisual.SetActive(true);
					if (DeployGUI != null && DeployGUI.IsInitialized() && !DeployGUI.IsVisible())
					{
						DeployGUI.ForceHide(false);
					}
				}
				else
				{
					PrimaryVisual.SetActive(true);
					DirectionalVisual.SetActive(false);
					if (DeployGUI != null && DeployGUI.IsInitialized())
					{
						DeployGUI.ForceHide(true);
					}
				}
			}
		}

		public void CleanUp()
		{
			if (_isActivated)
			{
				ResetPrimaryParticles();
				PrimaryVisual.SetActive(false);
				DirectionalVisual.SetActive(false);
				if (DeployGUI != null && DeployGUI.IsInitialized())
				{
					DeployGUI.ForceHide(true);
				}
				_isActivated = false;
			}
		}

		private void ResetPrimaryParticles()
		{
			if (_primaryParticleSystems != null)
			{
				foreach (var ps in _primaryParticleSystems)
				{
					ps.time = 0f;
				}
			}
		}
	}
}
