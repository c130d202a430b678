/*
 * Runs a short first-play tutorial whose step number is saved in the Data object and only ever
 * moves forward. Egg, Dragon and Health objects pass themselves to the Set*Layer methods. These
 * put the objects' renderers on the tutorial mask's layer and, at matching steps, raise
 * tutorialProgress. Every write to tutorialProgress fires onProgressChanged, which this component
 * subscribes to while enabled. OnTutorialProgressChanged then redraws the hint panels and cursor
 * for the new step. At step 5 or later, DisableTutorial hides the hints and puts the touched
 * objects back on layer 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZALVALIX;
using DI;
using System.Linq;
using DG.Tweening.Core;
using Sirenix.Utilities;

public class TutorialManager : ZALVALIX.Singleton<TutorialManager> 
{
	/// <summary>
	/// True only while a tutorial entry is loaded and the saved step is below 5, the value at which
	/// the tutorial counts as finished.
	/// </summary>
	public bool IsTutorial { get { return (currentTutorial != null) && (Serializable<Data>.instance.tutorialProgress < 5); } }

	public LayerMask tutorialMask;
	public GameObject tutorialPanel;

	public GameObject tutorialBuyEgg;
	public GameObject tutorialTapEgg;
	public GameObject tutorialMerge;
	
	public RectTransform tutorialCursor;
	public RectTransform buyEggBtn;
	public Vector2 cursorOffset = Vector2.zero;

	/// <summary>
	/// Indexed by Data.currentTutorial; an index at or past the end of the list leaves no tutorial
	/// loaded.
	/// </summary>
	[SerializeField] private List<Tutorial> tutorials;

	[System.Serializable]
	public class Tutorial
	{
		public List<GameObject> activeObjects;

		public void Show()
		{
			instance.tutorialPanel.SetActive(true);
		}

		/// <summary>
		/// Hands the saved step straight to the callback, so loading replays the hint UI for that
		/// step.
		/// </summary>
		public void LoadProgress(int progress, System.Action<int> callback)
		{
			callback.Invoke(progress);
		}

		public void Hide()
		{
			instance.tutorialPanel.SetActive(false);
		}
	}

	[SerializeField, ZALVALIX.ReadOnly] private Tutorial currentTutorial;
	
	/// <summary>
	/// Saved tutorial state; steps 0 to 4 each pick a hint layout in OnTutorialProgressChanged, and
	/// 5 ends the tutorial.
	/// </summary>
	public class Data : Serializable<Data> 
	{
		public int currentTutorial = 0;

		[SerializeField]
		private int _tutorialProgress;
				
		public System.Action<int> onProgressChanged;

		public int tutorialProgress 
		{
			get
			{
				return _tutorialProgress;
			}
			set
			{
				// Every assignment notifies subscribers, even one that stores the same value, so a
				// += 1 elsewhere both saves the step and redraws the hints.
				_tutorialProgress = value;

				onProgressChanged?.Invoke(_tutorialProgress);
			}
		}
	}

	private void Start()
	{
		LoadTutorial();
	}

	/// <summary>
	/// Stays true until the callback scheduled with 0.5f runs; meanwhile SetEggLayer will not
	/// advance step 2 and SetDragonLayer will not advance step 3.
	/// </summary>
	bool isLoadingProgress;
	private void LoadTutorial()
	{
		isLoadingProgress = true;

		currentTutorial = Serializable<Data>.instance.currentTutorial < tutorials.Count ? tutorials[Serializable<Data>.instance.currentTutorial] : null;

		currentTutorial?.Show();
		currentTutorial?.LoadProgress(Serializable<Data>.instance.tutorialProgress, OnTutorialProgressChanged);

		Delegate.Schedule(this, 0.5f, () => 
		{
			isLoadingProgress = false;
		}
		);
	}

	public void HideCursor()
	{
		tutorialCursor.gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
		StopAllCoroutines();
	}

	public void ShowCursor()
	{
		tutorialCursor.gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
		// activeObjects needs at least two entries, since the cursor animates from the first entry
		// to the second.
		var from = World2UI(currentTutorial.activeObjects[0].transform.position) + (Vector3)Vec2.set(cursorOffset, 0);
		var to = World2UI(currentTutorial.activeObjects[1].transform.position) + (Vector3)Vec2.set(cursorOffset, 0);

		Corountine.Invoke(IMergeTutorial(from, to), this);
	}

	private void DisableTutorial()
	{
		currentTutorial = null;

		tutorialPanel.SetActive(false);
		tutorialCursor.gameObject.SetActive(false);
		buyEggBtn.gameObject.SetActive(true);
		tutorialTapEgg.SetActive(false);
		tutorialBuyEgg.SetActive(false);
		tutorialMerge.SetActive(false);

		// Only the first tutorial entry's objects are reset, whichever entry was loaded.
		tutorials[0].activeObjects.ForEach(ao => 
		{
			ao.layer = 0;
		});

		var eggs = FindObjectsOfType<Egg>();
		var dragons = FindObjectsOfType<Dragon>();
		eggs.ToList().ForEach(e => 
		{
			var skinneds = e.GetComponentsInChildren<SkinnedMeshRenderer>();
			skinneds.ForEach(sm => 
			{
				sm.gameObject.layer = 0;
			});
			var health = e.Health;
			if(health) health.gameObject.layer = 0;
		});

		dragons.ToList().ForEach(e => 
		{
			var skinneds = e.GetComponentsInChildren<SkinnedMeshRenderer>();
			skinneds.ForEach(sm => 
			{
				sm.gameObject.layer = 0;
			});
		});
	}

	public bool BlockEggBtn 
	{
		get;
		set;
	}

	public bool IsTutorialProgress
	{get{
		int p = Serializable<Data>.instance.tutorialProgress;
		// False only at steps 0 and 2, the two steps where the buy button stays visible.
		return (p != 2) && (p != 0);
	}}

	public void SetEggLayer(Egg egg)
	{
		if(currentTutorial != null && Serializable<Data>.instance.tutorialProgress < 5)
		{
			var skinneds = egg.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			skinneds.ForEach(sm => 
			{
				// ZALVALIX.Int.log2 of the mask value is used as the layer number for every
				// renderer under the egg.
				sm.gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
			});

			// && binds tighter than ||, so step 0 always advances, while step 2 advances only once
			// loading has finished.
			if(Serializable<Data>.instance.tutorialProgress == 0 || Serializable<Data>.instance.tutorialProgress == 2 && !isLoadingProgress)
			{
				if(Serializable<Data>.instance.tutorialProgress == 0)
				{
					currentTutorial.activeObjects[0].gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
				}
				
				// BlockEggBtn stays true from here until the scheduled increment runs.
				BlockEggBtn = true;
				Delegate.Schedule(this, 0.5f, () => 
				{
					Serializable<Data>.instance.tutorialProgress += 1;
					BlockEggBtn = false;
				});
			}
		}
	}

    private void OnEnable()
    {
        Serializable<Data>.instance.onProgressChanged += OnTutorialProgressChanged;
    }

    private void OnDisable()
    {
        Serializable<Data>.instance.onProgressChanged -= OnTutorialProgressChanged;
    }

    private void OnTutorialProgressChanged(int progress)
    {
        // Step 5 or more ends the tutorial instead of drawing a hint.
        if (progress >= 5)
        {
            DisableTutorial();
			return;
        }

		tutorialCursor.gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
		buyEggBtn.gameObject.SetActive(!IsTutorialProgress);

		// The blocks add up: at step 3, for example, the blocks for 0, 1, 2 and 3 all run, so both
		// active objects get the tutorial layer and the last block leaves the cursor on the second
		// object with only the tap hint shown.
		if(progress == 0)
		{
			tutorialCursor.localPosition = buyEggBtn.localPosition + (Vector3)cursorOffset;
			tutorialBuyEgg.SetActive(true);
		}
		if(progress >= 1)
		{
			currentTutorial.activeObjects[0].gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
			tutorialCursor.position = World2UI(currentTutorial.activeObjects[0].transform.position) + (Vector3)Vec2.set(cursorOffset, cursorOffset.x /2);
			tutorialTapEgg.SetActive(true);
			tutorialBuyEgg.SetActive(false);
		}
		if(progress >= 2)
		{
			currentTutorial.activeObjects[1].gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
			tutorialCursor.localPosition = buyEggBtn.localPosition + (Vector3)cursorOffset;
			tutorialBuyEgg.SetActive(true);
			tutorialTapEgg.SetActive(false);
		}
		if(progress >= 3)
		{
			tutorialCursor.position = World2UI(currentTutorial.activeObjects[1].transform.position) + (Vector3)Vec2.set(cursorOffset, cursorOffset.x /2);
			tutorialTapEgg.SetActive(true);
			tutorialBuyEgg.SetActive(false);
		}
		if(progress >= 4)
		{
			var from = World2UI(currentTutorial.activeObjects[0].transform.position) + (Vector3)Vec2.set(cursorOffset, 0);
			var to = World2UI(currentTutorial.activeObjects[1].transform.position) + (Vector3)Vec2.set(cursorOffset, 0);

			// Starts the looping cursor animation, which keeps running until HideCursor stops all
			// coroutines on this component.
			Corountine.Invoke(IMergeTutorial(from, to), this);

			tutorialMerge.SetActive(true);
			tutorialTapEgg.SetActive(false);
			tutorialBuyEgg.SetActive(false);
		}
    }

	public void MergeAndFinishTutorial()
	{
		// Does nothing once the tutorial is finished or when no tutorial is loaded.
		if(Serializable<Data>.instance.tutorialProgress >= 5 || currentTutorial == null) return;

		Serializable<Data>.instance.tutorialProgress += 1;

		// Called here directly, in addition to any call that comes through the change event when
		// the step reaches 5.
		DisableTutorial();
	}

	/// <summary>
	/// Loops without end: show the cursor, hold, slide it from the first point to the second,
	/// pause, fade it to transparent, then start again; only stopping the coroutine ends it.
	/// </summary>
	private IEnumerator IMergeTutorial(Vector3 from, Vector3 to)
	{
		var cursorImg = tutorialCursor.GetComponent<UnityEngine.UI.Image>();

		var clear = new Color(1,1,1,0f);

		while(true)
		{
			cursorImg.color = Color.white;

			cursorImg.transform.rotation = Quaternion.Euler(0, 90, 0);

			yield return new WaitForSeconds(0.5f);

			cursorImg.transform.rotation = Quaternion.identity;

			yield return new YieldInstruction.WhileLoop(0.5f, t => 
			{
				tutorialCursor.position = Vector3.Lerp(from, to, t);
			});

			yield return new WaitForSeconds(0.15f);

			yield return new YieldInstruction.WhileLoop(0.5f, t => 
			{
				cursorImg.color = Color.Lerp(Color.white, clear, t);
			});
			
			yield return new WaitForSeconds(0.5f);
		}
	}

	private Vector3 World2UI(Vector3 world)
	{
		// Returns the position unchanged, so world positions are assigned straight to the cursor
		// transform.
		return world;
	}

	/// <summary>
	/// Health objects only change layer here; they never advance the step.
	/// </summary>
	public void SetHealthLayer(Health health)
	{
		if(currentTutorial != null && Serializable<Data>.instance.tutorialProgress < 5)
		{
			health.gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
		}
	}

	public void SetDragonLayer(Dragon dragon)
	{
		if(currentTutorial != null && Serializable<Data>.instance.tutorialProgress < 5)
		{
			var skinneds = dragon.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			skinneds.ForEach(sm => 
			{
				sm.gameObject.layer = ZALVALIX.Int.log2(tutorialMask.value);
			});

			// Step 1 advances at once. Step 3 advances after the scheduled delay and, because &&
			// binds first, only when loading has finished.
			if(Serializable<Data>.instance.tutorialProgress == 1 || Serializable<Data>.instance.tutorialProgress == 3 && !isLoadingProgress)
			{
				if(Serializable<Data>.instance.tutorialProgress == 3)
				{
					Delegate.Schedule(this, 0.5f, () => 
					{
						Serializable<Data>.instance.tutorialProgress += 1;
					});					
				} else Serializable<Data>.instance.tutorialProgress += 1;
			}
		}
	}
}
