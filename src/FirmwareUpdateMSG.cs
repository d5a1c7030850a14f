namespace MatrixUpdate
{
    /// <summary>
    /// The stages of the update that the receive side reports to the update window as preWph of
    /// USER_MSG_MCU_FirmwareUpdate.
    /// </summary>
    public enum FirmwareUpdateMSG
    {
        FM_StartMcu = FinalConst.MSG_MCU_setProgresMax,
        FM_Progress = FinalConst.MSG_Note_ProgresUpdate,
        FM_MCUFinish = FinalConst.MSG_MCU_FinishUpdate,
        FM_StartDSP = FinalConst.MSG_DSP_setProgresMax,
        FM_DSPFinish = FinalConst.MSG_DSP_FinishUpdate,
        FM_StartMCU2 = FinalConst.MSG_MCU_IAP,
        FM_Error_MCUFlush,
        FM_Error_DSPFlush
    }
}
