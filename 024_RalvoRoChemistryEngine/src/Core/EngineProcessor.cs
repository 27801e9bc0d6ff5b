/*
 * Base component with empty lifecycle hooks for subclasses to override: Start when it is added to
 * an object, three per-tick update passes taking a speed rate, and Destroy. New instances start
 * enabled.
 */
namespace RalvoRo.ChemistryEngine.Core
{
    internal class EngineProcessor
    {
        protected EngineObject _entity;
        public EngineObject EgnObject
        {
            get => _entity;
            set => _entity = value;
        }
        /// <summary>
        /// Throws if read before EgnObject is set.
        /// </summary>
        public string ID => _entity.ID;

        public bool Enabled { get; set; }

        public EngineProcessor()
        {
            this.Enabled = true;
        }

        public virtual void Start()
        {
        }

        public virtual void PreUpdate(double speedRate)
        {
        }

        public virtual void Update(double speedRate)
        {
        }

        public virtual void PostUpdate(double speedRate)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
