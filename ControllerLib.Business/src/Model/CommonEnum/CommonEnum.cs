namespace ControllerLib.Business.Model.CommonEnum
{
    /// <summary>
    /// PLC输入IO地址
    /// </summary>
    public enum InputStateEnum
    {
        /// <summary>
        /// 急停状态
        /// </summary>
        Scram=1,
        /// <summary>
        /// 解除报警按钮状态
        /// </summary>
        ReleaseAlarm = 2,
        /// <summary>
        /// 进桶设置光电
        /// </summary>
        HeapSensor=3,
        /// <summary>
        /// 上锁位
        /// </summary>
        LockingSensor=4,
        /// <summary>
        /// 移位
        /// </summary>
        ShiftingSensor=5,
        /// <summary>
        /// 称台到位感应
        /// </summary>
        InPlaceSensor=6,
        /// <summary>
        /// 称台上升到位
        /// </summary>
        RiseConfirm=7,
        /// <summary>
        /// 称台下降到位
        /// </summary>
        DeclineConfirm=8,
        /// <summary>
        /// 排错光电
        /// </summary>
        DebugLockingSensor=9,
        /// <summary>
        /// 排错确认
        /// </summary>
        DebugPassConfirm=10,

        /// <summary>
        /// 料口变频器 过流
        /// </summary>
        PrecipitronMotorOverload = 11,

        /// <summary>
        /// 链传输过载
        /// </summary>
        ConveyerMotorOverload =12,

        /// <summary>
        /// 第一滚筒过载
        /// </summary>
        RollerMotorOverload_1 = 13,

        /// <summary>
        /// 第二滚筒过载
        /// </summary>
        RollerMotorOverload_2 = 14,

        /// <summary>
        /// 气嘴手动
        /// </summary>
        SpurtCodeButton=15,
        /// <summary>
        /// 出桶设置光电
        /// </summary>
        OutputBarrelHeapSensor = 16,

        /// <summary>
        /// 排错设置光电
        /// </summary>
        DebugHeapSensor=17,

        /// <summary>
        /// 断电
        /// </summary>
        PowerFailure = 18,

        /// <summary>
        /// 允许小称秤有重量
        /// </summary>
        SmallWeightConfirm = 19,

        /// <summary>
        /// 确认打印按钮状态
        /// </summary>
        PrintBarcode = 20,


        /// <summary>
        /// 停止报警按钮状态
        /// </summary>
        RemoveAlarm = 21,

        /// <summary>
        /// 语音信号机ok
        /// </summary>
        UnderPressure = 22,




    }

    /// <summary>
    /// PLC输出IO地址
    /// </summary>
    public enum OutputStateEnum
    {
        /// <summary>
        /// 料口变频器，高速
        /// </summary>
        PrecipitronRun=1,
        /// <summary>
        /// 链传输机
        /// </summary>
        ConveyerRun = 2,
        /// <summary>
        /// 第一滚筒输送机
        /// </summary>
        RollerRun_1 =3,
        /// <summary>
        /// 第二滚筒输送机
        /// </summary>
        RollerRun_2=4,
        /// <summary>
        /// 称台升降
        /// </summary>
        UpDown=5,
        /// <summary>
        /// 气动料口单向电磁阀
        /// </summary>
        PrecipitronValve =6,
        /// <summary>
        /// 气动料口双向电磁阀
        /// </summary>
        PrecipitronBackValveRun = 7,
        /// <summary>
        /// 上锁气动电磁阀
        /// </summary>
        LockingValve =8,
        /// <summary>
        /// 排错气动电磁阀
        /// </summary>
        DebugLockingValve =9,
        /// <summary>
        /// 链托升降电磁阀
        /// </summary>
        ConveyerValve = 10,
        /// <summary>
        /// 机台报警信号灯 
        /// </summary>
        CautionLight=11,
        /// <summary>
        /// 机台报警指示灯
        /// </summary>
        WarningIndicator=12,
        /// <summary>
        /// 料桶预出确认
        /// </summary>
        WeightConfirmIndicate = 16,
        /// <summary>
        /// 秤台暂停
        /// </summary>
        Pause =17,
        /// <summary>
        /// 料桶检查信号
        /// </summary>
        BucketDetection = 103,

    }
    /// <summary>
    /// 称位操作步骤
    /// </summary>
    public enum ActionSteps
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 首次进桶
        /// </summary>
        FirstIntoBarrel = 1,
        /// <summary>
        /// 进桶
        /// </summary>
        IntoBarrel =2,
        /// <summary>
        /// 链体是否下放
        /// </summary>
        Conveyor =3,
        /// <summary>
        /// 秤台上升
        /// </summary>
        ScaleUp =4,
        /// <summary>
        /// 秤台下降
        /// </summary>
        ScaleDown =5,
        /// <summary>
        /// 链体停止指令
        /// </summary>
        ConveyerStop = 6,
        /// <summary>
        /// 移转
        /// </summary>
        StationMove =7,
        /// <summary>
        /// 排错判断
        /// </summary>
        DebugLockingJudge = 8,
        /// <summary>
        /// 排错
        /// </summary>
        DebugLocking =9,
        /// <summary>
        /// 排错完成
        /// </summary>
        DebugLockingComplete =10,

        /// <summary>
        /// Testing_01_Zero is run by Testing_01_ZeroComplete. That step holds until the first
        /// station's weight is no greater than SystemState.Zero.
        /// </summary>
        Testing_01_Zero = 11


    }

    /// <summary>
    /// 链体操作步骤
    /// </summary>
    public enum DownConvery
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 链体下放
        /// </summary>
        Down = 1,
        /// <summary>
        /// 链体下放完成
        /// </summary>
        DownComplete = 2,
        /// <summary>
        /// 保存终点链体完成
        /// </summary>
        SaveEndStationComplete =3,
        /// <summary>
        /// 链体搬运完成
        /// </summary>
        MoveComplete = 4,
        /// <summary>
        /// 交握开始
        /// </summary>
        HandshakeStart = 5,
        /// <summary>
        /// 交握完成
        /// </summary>
        HandshakeComplete = 6,

    }
    /// <summary>
    /// 称位状态
    /// </summary>
    public enum StationEnum
    {

        /// <summary>
        /// 空桶
        /// </summary>
        Empty = 0,
        /// <summary>
        /// 待测桶
        /// </summary>
        NotMeasuringTank = 1,
        /// <summary>
        /// 测量中
        /// </summary>
        MeasuringTank = 2

    }

    /// <summary>
    /// Values 1 to 3 are switches and values from 101 up are numeric parameters. Their names match
    /// SystemState properties of the same name (Running, AM, EmptyRun, MeteringStabilityTime,
    /// BucketCeiling and so on).
    /// </summary>
    public enum PropertyParameterEnum
    {
        /// <summary>
        /// 外部按钮启动
        /// </summary>
        Running = 1,
        /// <summary>
        /// AM状态
        /// </summary>
        AM = 2,

        /// <summary>
        /// 空运行
        /// </summary>
        EmptyRun = 3,

        /// <summary>
        /// 稳定时间
        /// </summary>
        MeteringStabilityTime = 101,
        /// <summary>
        /// 料桶上限
        /// </summary>
        BucketCeiling = 102,
        /// <summary>
        /// 料桶下限
        /// </summary>
        BucketFloor = 103,
        /// <summary>
        /// 空桶重量
        /// </summary>
        Zero = 104,
        /// <summary>
        /// 秤位误差上限
        /// </summary>
        ScaleToleranceCeiling = 105,
        /// <summary>
        /// 秤位误差下限
        /// </summary>
        ScaleToleranceFloor = 106
   
    }

    /// <summary>
    /// 报警枚举
    /// </summary>
    public enum AlarmEnum
    {
        /// <summary>
        /// None = 0 is what an unassigned AlarmEnum field holds, so it must stay the "no alarm"
        /// value. The other codes are spaced in steps of 10.
        /// </summary>
        None=0,
        /// <summary>
        /// 预出超时
        /// </summary>
        TimeOut = 10,
        /// <summary>
        /// 上方料仓有配方
        /// </summary>
        MeasuringSurplus = 20,
        /// <summary>
        /// 秤位重量校验值
        /// </summary>
        ScaleWeightChecking = 30,
        /// <summary>
        /// 电机过载语音提示
        /// </summary>
        MotorOverload = 40,
        /// <summary>
        /// 异常语音提示
        /// </summary>
        Abnormal = 50,
        /// <summary>
        /// 重量稳定时间到
        /// </summary>
        StableTimeOut = 60,

        /// <summary>
        /// 料位低报警，读取pcl知道何时添加报警
        /// </summary>
        Low_Level = 70,
        /// <summary>
        /// 秤位校验异常
        /// </summary>
        NoMeasurement=90,

        /// <summary>
        /// 其他报警
        /// </summary>
        OtherAlarm = 100,
        /// <summary>
        /// 小称异常
        /// </summary>
        SmallAbnormal = 110,
        /// <summary>
        /// 变频通讯异常
        /// </summary>
        FrequencyAbnormalCommunication = 120
        
    }
    /// <summary>
    /// 称位是否可操作进桶
    /// </summary>
    public enum CheckConveyorEnum
    {
        /// <summary>
        /// 链体下降
        /// </summary>
        Conveyor=0,
        /// <summary>
        /// 首次进桶
        /// </summary>
        FirstIntoBarrel = 1,
        /// <summary>
        /// 进桶
        /// </summary>
        IntoBarrel = 2
    }

    /// <summary>
    /// Stock = 0 is the default for an unassigned field of this type.
    /// </summary>
    public enum TankChangeTypeEnum
    {
        Stock = 0,
        Material=1
    }
}
