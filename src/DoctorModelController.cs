/*
 * Drives a doctor's room animations on top of the shared person model controller. On arrival at a
 * room, the doctor sits if the room type is in SittingDownRooms. While there, the loop either
 * plays a random interaction animation once a randomized timer expires or falls back to sitting or
 * standing idle. Props found in the model at load (clipboard, thermometer, syringe, two test
 * tubes) are shown when an animation that uses them starts. ApplyAnimationEnd hides them again
 * according to CharAnimState, so each animation must record the state whose cleanup hides its
 * props.
 */
using System.Collections.Generic;
using UnityEngine;
public class DoctorModelController : PersonModelController
{
	/// <summary>
	/// Room types in which the doctor sits instead of standing; read on arrival, in the idle loop
	/// and when picking a random animation.
	/// </summary>
	public static readonly HashSet<RoomType> SittingDownRooms;

	/// <summary>
	/// Time.time after which the next random interaction animation may start; it starts at 0, so
	/// the first check only waits for the current animation to finish.
	/// </summary>
	private float roomInteractionAnimTimer;

	private GameObject thermometerObj;

	private GameObject clipboardObj;

	private GameObject syringeObj;

	private GameObject testTubeObj1;

	private GameObject testTubeObj2;

	static DoctorModelController()
	{
		// Uses RoomTypeComparer for equality; filled once, before the class is first used.
		SittingDownRooms = new HashSet<RoomType>(new RoomTypeComparer());
		SittingDownRooms.Add(RoomType.GP);
		SittingDownRooms.Add(RoomType.ORL);
		SittingDownRooms.Add(RoomType.Lab);
		SittingDownRooms.Add(RoomType.Psychologist);
		SittingDownRooms.Add(RoomType.StaffRoom);
		SittingDownRooms.Add(RoomType.Ultrasound);
	}

	protected override void LoadModelProps()
	{
		base.LoadModelProps();
		// Each prop is looked up by child name anywhere under the model, and a missing child
		// leaves its field null. The names must match the model hierarchy exactly, including
		// SyringleGeo.
		Transform transform = PersonModel.transform.FindDeepChild("Clipboard");
		if (transform != null)
		{
			clipboardObj = transform.gameObject;
		}
		transform = PersonModel.transform.FindDeepChild("Thermometer");
		if (transform != null)
		{
			thermometerObj = transform.gameObject;
		}
		transform = PersonModel.transform.FindDeepChild("SyringleGeo");
		if (transform != null)
		{
			syringeObj = transform.gameObject;
		}
		transform = PersonModel.transform.FindDeepChild("Testtube01");
		if (transform != null)
		{
			testTubeObj1 = transform.gameObject;
		}
		transform = PersonModel.transform.FindDeepChild("Testtube02");
		if (transform != null)
		{
			testTubeObj2 = transform.gameObject;
		}
	}

	protected override void InitModelComponents()
	{
		base.InitModelComponents();
		// Re-syncs prop visibility with the animation state after the model components are
		// rebuilt. Test tubes follow DOCTOR_TYPING_ON_LAPTOP, which DoctorTubeTest records.
		// Thermometer and syringe both follow DOCTOR_THERMOMETER_CHECK, which the thermometer and
		// syringe animations both record.
		bool isTypingOnLaptop = CharAnimState == PersonAnimState.DOCTOR_TYPING_ON_LAPTOP;
		ToggleProp(testTubeObj1, isTypingOnLaptop);
		ToggleProp(testTubeObj2, isTypingOnLaptop);
		bool showThermometer = CharAnimState == PersonAnimState.DOCTOR_THERMOMETER_CHECK;
		ToggleProp(thermometerObj, showThermometer);
		bool showSyringe = CharAnimState == PersonAnimState.DOCTOR_THERMOMETER_CHECK;
		ToggleProp(syringeObj, showSyringe);
	}

	protected override void InteractWithRoom()
	{
		// Runs on arrival; with no person or no target room nothing happens and oneShotAnimDone is
		// left as it was.
		if (!(Person == null) && !(Person.CurrentTargetRoom == null))
		{
			if (SittingDownRooms.Contains(Person.CurrentTargetRoom.RoomType))
			{
				SitDown();
			}
			oneShotAnimDone = true;
		}
	}

	protected override void InteractWithRoomLoop()
	{
		// Random animations take priority; otherwise the pose loop is chosen from the same room
		// set used on arrival. This reads Person.CurrentTargetRoom, so a target room is expected
		// here.
		if (ShouldPlayRandomRoomInteractionAnim())
		{
			PlayRandomRoomInteractionAnim();
		}
		else if (SittingDownRooms.Contains(Person.CurrentTargetRoom.RoomType))
		{
			SittingDownLoop();
		}
		else
		{
			StandingIdleLoop();
		}
		oneShotAnimDone = true;
	}

	private bool ShouldPlayRandomRoomInteractionAnim()
	{
		if (!ShouldPlayAnimation())
		{
			return false;
		}
		// True only when animations are allowed, none is playing, and the spacing timer has
		// passed.
		return !IsPlayingAnimation() && Time.time > roomInteractionAnimTimer;
	}

	private void PlayRandomRoomInteractionAnim()
	{
		if (!(Person.CurrentTargetRoom == null))
		{
			RoomType roomType = Person.CurrentTargetRoom.RoomType;
			// The timer is reset before the choice is made, so it advances even when no animation
			// is picked. With a spacing of 10, the next animation may start 10 to 20 seconds from
			// now.
			float roomInteractionAnimationsSpacing = HossimSettings.RoomInteractionAnimationsSpacing;
			roomInteractionAnimationsSpacing = Random.Range(roomInteractionAnimationsSpacing, roomInteractionAnimationsSpacing * 2f);
			roomInteractionAnimTimer = Time.time + roomInteractionAnimationsSpacing;
			float value = Random.value;
			// Doctors type on a laptop in sitting rooms, except Psychologist and StaffRoom, where
			// they keep sitting. In other rooms, female doctors do the tube test and male doctors
			// the thermometer check.
			if (Person.PersonType == PersonType.Doctor)
			{
				if (SittingDownRooms.Contains(roomType))
				{
					if (roomType != RoomType.Psychologist && roomType != RoomType.StaffRoom)
					{
						DoctorTypeOnLaptop();
					}
					else
					{
						SittingDownLoop();
					}
				}
				else if (Person.Gender == PersonGender.Female)
				{
					DoctorTubeTest();
				}
				else
				{
					DoctorThermometerCheck();
				}
			}
			else if (!SittingDownRooms.Contains(roomType) && roomType != RoomType.Reception)
			{
				if (Random.value > 0.5f)
				{
					DoctorSyringeCheck();
				}
				else
				{
					DoctorTubeTest();
				}
			}
			oneShotAnimDone = true;
		}
	}

	private void DoctorThermometerCheck()
	{
		PlayAnimation("DoctorThermometerCheck");
		ChangeAnimationState(PersonAnimState.DOCTOR_THERMOMETER_CHECK);
		ToggleProp(thermometerObj, true);
	}

	private void DoctorTypeOnLaptop()
	{
		PlayAnimation("DoctorTypingOnLaptop");
		ChangeAnimationState(PersonAnimState.DOCTOR_TYPING_ON_LAPTOP);
	}

	private void DoctorTubeTest()
	{
		ToggleProp(testTubeObj1, true);
		ToggleProp(testTubeObj2, true);
		PlayAnimation("DoctorTubeTest");
		// Records the laptop state, so ApplyAnimationEnd hides the test tubes when this animation
		// ends.
		ChangeAnimationState(PersonAnimState.DOCTOR_TYPING_ON_LAPTOP);
	}

	private void DoctorSyringeCheck()
	{
		ToggleProp(syringeObj, true);
		PlayAnimation("DoctorSyringeCheck");
		// Records the thermometer state, so ApplyAnimationEnd hides the syringe when this
		// animation ends.
		ChangeAnimationState(PersonAnimState.DOCTOR_THERMOMETER_CHECK);
	}

	protected override void ApplyAnimationEnd()
	{
		base.ApplyAnimationEnd();
		// Hides props according to the state recorded when the animation started; the thermometer
		// state hides both the thermometer and the syringe.
		if (CharAnimState == PersonAnimState.DOCTOR_THERMOMETER_CHECK)
		{
			ToggleProp(thermometerObj, false);
		}
		if (CharAnimState == PersonAnimState.DOCTOR_THERMOMETER_CHECK)
		{
			ToggleProp(syringeObj, false);
		}
		if (CharAnimState == PersonAnimState.DOCTOR_TYPING_ON_LAPTOP)
		{
			ToggleProp(testTubeObj1, false);
			ToggleProp(testTubeObj2, false);
		}
	}
}
