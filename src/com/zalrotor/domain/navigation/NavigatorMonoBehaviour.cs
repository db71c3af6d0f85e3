/*
 * Unity component that survives scene loads and, on Awake, builds the two canvases that screens
 * are drawn into: a back canvas and a front canvas that sorts above it. Each canvas gets a scaler
 * configured from VariantController.ME, a raycaster and a child container. Subclasses implement
 * trigger and triggerLoader, and the release methods clear the containers. Back-container children
 * are treated as the secondary screen, while front-container children are popups, loaders or an
 * over-loader secondary, told apart by their controller components. Cameras are re-bound shortly
 * after Awake so the canvases follow Camera.main.
 */
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.ui.d2;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace com.zalrotor.domain.navigation
{
	public abstract class NavigatorMonoBehaviour : ZalrotorComponent 
	{
		protected Canvas backCanvas;
		protected Canvas frontCanvas;
		protected RectTransform backCanvasParent;
		protected RectTransform frontCanvasParent;

		protected SecondaryScreenController secondaryController;
		protected PopupScreenController popupController;
		protected LoaderScreenController loaderController;
		protected GameObject loaderGameObject;
		/// <summary>
		/// When true, releaseSecondary also removes one non-loader, non-popup child from the front
		/// container.
		/// </summary>
		protected bool hasOverLoader;

		public abstract void trigger(Invocation screenInvocation);
		public abstract LoaderScreenController triggerLoader(LoaderScreen loaderScreen);

		protected virtual void Awake() {
			// Canvases are parented under this object, so they and anything shown on them persist
			// across scene changes.
			DontDestroyOnLoad (gameObject);

			var backCanvasGameObject = new GameObject ();
			backCanvasGameObject.name = "backCanvas";
			backCanvasGameObject.transform.parent = transform;

			backCanvas = backCanvasGameObject.AddComponent<Canvas> ();
			// Camera.main is captured here and read again by ResetCameras.
			backCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			backCanvas.worldCamera = Camera.main;
			// Plane distance 15 against the front's 2, and sorting order 100 against 120, both
			// place the back canvas behind the front one.
			backCanvas.planeDistance = 15f;
			backCanvas.sortingOrder = 100;
			// The |= adds the TexCoord1 channel while keeping any channels already enabled.
			backCanvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;

			var scaler = backCanvasGameObject.AddComponent<UnityEngine.UI.CanvasScaler> ();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// With MatchWidthOrHeight, CanvasAspectMatch blends between matching width (0) and
			// height (1) against the reference resolution.
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.referencePixelsPerUnit = VariantController.ME.PixelsPerUnit;
			scaler.referenceResolution = VariantController.ME.CanvasScale;
			scaler.matchWidthOrHeight = VariantController.ME.CanvasAspectMatch;

			var graphicRaycaster = backCanvasGameObject.AddComponent<GraphicRaycaster>();
			// Raycasts skip back-facing graphics and are blocked by 3D objects in front of the UI.
			graphicRaycaster.ignoreReversedGraphics = true;
			graphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;

			// The release methods destroy children of this container, not of the canvas itself.
			backCanvasParent = AddGameObject (backCanvas, "backCanvasParent").GetComponent<RectTransform>();
			VariantController.ME.SetRatioContainer (backCanvasParent);

			var frontCanvasGameObject = new GameObject ();
			frontCanvasGameObject.name = "frontCanvas";
			frontCanvasGameObject.transform.parent = transform;

			frontCanvas = frontCanvasGameObject.AddComponent<Canvas> ();
			frontCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			frontCanvas.worldCamera = Camera.main;
			frontCanvas.planeDistance = 2f;
			// Moves the front canvas transform to z = -1 while keeping x and y.
			frontCanvas.transform.position = new Vector3 (frontCanvas.transform.position.x, frontCanvas.transform.position.y, -1f);
			frontCanvas.sortingOrder = 120;
			frontCanvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;

			var frontScaler = frontCanvasGameObject.AddComponent<UnityEngine.UI.CanvasScaler> ();
			frontScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			frontScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			frontScaler.referencePixelsPerUnit = VariantController.ME.PixelsPerUnit;
			frontScaler.referenceResolution = VariantController.ME.CanvasScale;
			frontScaler.matchWidthOrHeight = VariantController.ME.CanvasAspectMatch;

			var frontGraphicRaycaster = frontCanvasGameObject.AddComponent<GraphicRaycaster>();
			frontGraphicRaycaster.ignoreReversedGraphics = true;
			frontGraphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;

			frontCanvasParent = AddGameObject (frontCanvas, "frontCanvasParent").GetComponent<RectTransform>();
			VariantController.ME.SetRatioContainer (frontCanvasParent);

			// Unity's Invoke looks the method up by name after 0.1 s, so renaming ResetCameras
			// would silently stop this call.
			Invoke ("ResetCameras", .1f);
		}

		/// <summary>
		/// Unity's Destroy takes effect at the end of the frame, so destroying children while
		/// iterating the transform doesn't disturb the loop.
		/// </summary>
		public virtual void releaseSecondary() {

			foreach (Transform child in backCanvasParent.transform)
				Destroy(child.gameObject);

			// An over-loader secondary sits on the front canvas. The first child that is neither
			// loader nor popup is destroyed, and break stops after that one.
			if (hasOverLoader) {
				foreach (Transform child in frontCanvasParent.transform) {
					if (child.GetComponent<LoaderScreenController> () != null)
						continue;

					if (child.GetComponent<PopupScreenController> () != null)
						continue;

					Destroy (child.gameObject);
					break;
				}
			}

			secondaryController = null;
		}

		/// <summary>
		/// Destroys every front child except loaders, which includes an over-loader secondary if
		/// one is present.
		/// </summary>
		public virtual void releasePopup() {
			foreach (Transform child in frontCanvasParent.transform) {

				if (child.GetComponent<LoaderScreenController> () != null)
					continue;

				Destroy(child.gameObject);
			}

			popupController = null;
		}

		/// <summary>
		/// Only the loader object is destroyed; both containers are left as they are.
		/// </summary>
		public virtual void releaseLoader() {
			Destroy (loaderGameObject);

			loaderController = null;
		}

		/// <summary>
		/// Points both canvases at the current Camera.main and re-applies reference resolution and
		/// pixels per unit to every CanvasScaler below this object. The PhysicsRaycaster lets world
		/// objects receive pointer events.
		/// </summary>
		public virtual void ResetCameras() {
			Camera.main.gameObject.AddComponent<PhysicsRaycaster>();
			backCanvas.worldCamera = Camera.main;
			frontCanvas.worldCamera = Camera.main;

			foreach (var item in GetComponentsInChildren<CanvasScaler>()) {
				item.referenceResolution = VariantController.ME.CanvasScale;
				item.referencePixelsPerUnit = VariantController.ME.PixelsPerUnit;
			}
		}

		/// <summary>
		/// Clears both containers, loaders included, without resetting the controller fields or
		/// hasOverLoader.
		/// </summary>
		public virtual void releaseAll() {
			foreach (Transform child in backCanvasParent.transform)
				Destroy(child.gameObject);

			foreach (Transform child in frontCanvasParent.transform)
				Destroy(child.gameObject);
		}

		/// <summary>
		/// Unity message that forwards pause and resume to the NavigatorServices singleton, which
		/// must already exist.
		/// </summary>
		public virtual void OnApplicationPause(bool pause) {
			if (pause)
				NavigatorServices.ME.notifyDeactivation ();
			else
				NavigatorServices.ME.notifyActivation ();
		}
	}
}
