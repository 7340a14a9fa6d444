/*
 * Holds the five VIP progress values of a patient for JSON save data. One constructor copies them
 * out of a PatientVipData, InitVipData writes them back into one, and the JSON reader uses the
 * empty constructor.
 */
using Newtonsoft.Json;

/*
 * Data container for patient VipData for serialization purposes.
 */
public class PatientVipDataContainer {

    [JsonProperty("cells")]
    public int CellsCrossed;
    [JsonProperty("total_beauty")]
    public int TotalBeauty;
    [JsonProperty("filthy_cells")]
    public int FilthyCellsCrossed;
    [JsonProperty("beauty_bonus")]
    public float BeautyBonus;
    [JsonProperty("is_tutorial_vip")]
    public bool IsTutorialVip;

    [JsonConstructor]
    public PatientVipDataContainer() {
    }

    public PatientVipDataContainer(PatientVipData vipData) {
        // A null source leaves every field at its default of zero or false.
        if (vipData == null)
            return;

        CellsCrossed = vipData.CellsCrossed;
        TotalBeauty = vipData.TotalBeauty;
        FilthyCellsCrossed = vipData.FilthyCellsCrossed;
        BeautyBonus = vipData.BeautyBonus;
        IsTutorialVip = vipData.IsTutorialVip;
    }

    public void InitVipData(PatientVipData vipData) {
        // A null target is ignored and nothing is restored.
        if (vipData == null)
            return;

        vipData.CellsCrossed = CellsCrossed;
        vipData.TotalBeauty = TotalBeauty;
        vipData.FilthyCellsCrossed = FilthyCellsCrossed;
        vipData.BeautyBonus = BeautyBonus;
        vipData.IsTutorialVip = IsTutorialVip;
    }
}
