/*
 * Plain static auto-properties shared by the whole process, with no locking; every flag starts
 * false and each read returns the last value written.
 */
namespace ControllerLib.Business.Component
{
    /// <summary>
    /// PLC 输入状态（读取线程写入，全程序共用）
    /// </summary>
    public static class InputState
    {
        /// <summary>
        /// Nothing here notifies when a flag changes, so code that reacts to a change must compare
        /// against its own earlier reading.
        /// </summary>
        public static bool Scram { get; set; }
        public static bool ReleaseAlarm { get; set; }
        public static bool HeapSensor { get; set; }
        public static bool LockingSensor { get; set; }
        public static bool ShiftingSensor { get; set; }
        public static bool InPlaceSensor { get; set; }
        public static bool RiseConfirm { get; set; }
        public static bool DeclineConfirm { get; set; }
        public static bool DebugLockingSensor { get; set; }
        public static bool DebugPassConfirm { get; set; }
        public static bool PrecipitronMotorOverload { get; set; }
        public static bool ConveyerMotorOverload { get; set; }
        public static bool RollerMotorOverload_1 { get; set; }
        public static bool RollerMotorOverload_2 { get; set; }
        public static bool SpurtCodeButton { get; set; }
        public static bool OutputBarrelHeapSensor { get; set; }
        public static bool DebugHeapSensor { get; set; }
        public static bool PowerFailure { get; set; }
        public static bool SmallWeightConfirm { get; set; }
        public static bool PrintBarcode { get; set; }
        public static bool RemoveAlarm { get; set; }
        public static bool UnderPressure { get; set; }
    }
}
