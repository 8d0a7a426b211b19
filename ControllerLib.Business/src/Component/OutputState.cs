/*
 * Unlike InputState, this is an instance class, so separate copies can be held side by side. Each
 * flag starts false, and the class has no logic of its own.
 */
namespace ControllerLib.Business.Component
{
    /// <summary>
    /// PLC 输出状态（一份为读取值，一份为要写入的值）
    /// </summary>
    public class OutputState
    {
        public bool PrecipitronRun { get; set; }
        public bool ConveyerRun { get; set; }
        public bool RollerRun_1 { get; set; }
        public bool RollerRun_2 { get; set; }
        public bool UpDown { get; set; }
        public bool PrecipitronValve { get; set; }
        public bool PrecipitronBackValveRun { get; set; }
        public bool LockingValve { get; set; }
        public bool DebugLockingValve { get; set; }
        public bool ConveyerValve { get; set; }
        public bool CautionLight { get; set; }
        public bool WarningIndicator { get; set; }
        public bool WeightConfirmIndicate { get; set; }
        public bool BucketDetection { get; set; }
    }
}
