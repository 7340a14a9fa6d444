using HardCodeLab;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Job 22: a new player's hospital opens in the first guided tutorial, which holds patients back and
	// moves on frame by frame as its targets are tapped; when it ends, the patient-tracking tutorial
	// starts with the first patient.
	[Fact]
	public void FirstTutorialRunsFrameByFrameAndHandsOnToTheFirstPatient()
	{
		TestGame.StartLocal();
		try
		{
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.FirstTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.True(UIController.Instance.TutorialUIController.TutorialMasterTextPanel.activeSelf);
			Assert.False(TutorialActionManager.ArePatientsEnabled());

			TutorialActionManager.FrameTargetTapped();
			TutorialActionManager.FrameTargetTapped();
			Assert.Equal(2, TutorialManager.Instance.CurrentTutorialFrame);

			int patients = PersonManager.PatientsInHospital.Count;
			TutorialManager.Instance.StopTutorial();
			EngineHost.Step();
			Assert.Equal(TutorialManager.TrackPatientTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(patients + 1, PersonManager.PatientsInHospital.Count);
			Assert.Equal(IllnessType.CommonCold, PersonManager.PatientsInHospital[patients].Illness.IllnessType);
		}
		finally { TestGame.Quit(); }
	}
}
