/*
 * Keeps a container's temperature in plain form and in the offset absolute form used for gas
 * pressure, and forwards heat transfer work to a HeatTransferStategy. UpdateEngineData copies the
 * engine temperature through SetTemperature, which also updates the owner's heat medium when there
 * is one. SetActive(false) stops both the engine copy and the transfer check and resets the plain
 * temperature to 25. TransferHeats is not gated by the active flag.
 */
namespace RalvoRo.ChemistryContainer
{
    internal class HeatProcessor : BaseProcessor
    {
        private HeatTransferStategy heatTransferStategy;

        public double ContainerTemperature { get; private set; }
        public double KTemperatrue { get; protected set; }

        private bool isActive = true;

        public HeatProcessor(ReactionOwner owner) : base(owner)
        {
            heatTransferStategy = new HeatTransferStategy(owner);

            // Starts at 25, which also sets the absolute form and the heat medium before any
            // engine data arrives.
            SetTemperature(25);
        }

        public override void Close()
        {
            heatTransferStategy = null;
            base.Close();
        }
        #region 运行逻辑
        /// <summary>
        /// 检查容器是否可更新温度
        /// </summary>
        public void TransferCheck()
        {
            if(!isActive)
            {
                return;
            }
            heatTransferStategy?.TransferCheck();
        }

        public void TransferHeats()
        {
            // Unlike TransferCheck, this runs even when the processor is inactive.
            heatTransferStategy?.TransferHeats();
        }
        /// <summary>
        /// 引擎状态信息传给调度层
        /// </summary>
        public void UpdateEngineData()
        {
            if(null == owner || null == owner.EngineContainer)
            {
                return;
            }

            if(isActive)
            {
                SetTemperature(owner.EngineContainer.Temperature);
            }
        }
        #endregion

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
            if (!isActive)
            {
                // Only the plain value is reset; KTemperatrue and the heat medium keep their last
                // values until SetTemperature runs again.
                ContainerTemperature = 25;
            }
        }
        public void SetTemperature(double temperature)
        {
            // A NaN temperature is logged and ignored, so the previous values remain; infinite
            // values are accepted.
            if(double.IsNaN(temperature))
            {
                Logger.ErrorLog("ContainerTemperature is NaN");
                return;
            }

            ContainerTemperature = temperature;
            // Absolute form: the plain temperature plus the fixed offset, used by the gas pressure
            // calculation.
            KTemperatrue = ContainerTemperature + ChemistryContainerData.T;

            if (null != owner.heatMedium)
            {
                owner.heatMedium.Temperature = temperature;
            }
        }
    }
}
