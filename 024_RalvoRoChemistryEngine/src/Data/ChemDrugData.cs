/*
 * Wraps a ChemDrugRecord and casts its stored integers to an artifact type and shape. Its
 * substancesJson text is turned once into a cached DrugSubstances list. Each substance is resolved
 * against the chemical table and the chemical-form table using the same chemical key.
 */
using LitJson;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemDrugData
    {
        DrugSubstances substances;

        public ChemDrugRecord Record { get; private set; }

        public ChemDrugData(ChemDrugRecord record)
        {
            Record = record;
        }

        public ArtifactType ArtType { get { return (ArtifactType)Record.artType; } }
        public ShapeType ArtShape { get { return (ShapeType)Record.artShape; } }

        public DrugSubstances Substances
        {
            get
            {
                // After the first read Substances is never null. Missing JSON, a null subs field
                // or an empty subs array all yield a DrugSubstances with an empty array and a
                // default subsType.
                if (substances == null)
                {
                    SubstancesJson temp = new SubstancesJson();
                    SubstanceJson temp1 = new SubstanceJson();
                    var json = JsonMapper.ToObject<SubstancesJson>(Record.substancesJson);
                    if (json != null && json.subs != null && json.subs.Length != 0)
                    {
                        substances = new DrugSubstances();
                        substances.subsType = (SubstancesType)json.subsType;
                        substances.substances = new DrugSubstance[json.subs.Length];
                        int i = 0;
                        foreach (var subJson in json.subs)
                        {
                            var sub = new DrugSubstance
                            {
                                chemical = ChemDataInstance.Instance.ChemicalInstance.Get(subJson.chemical),
                                chemicalForm = ChemDataInstance.Instance.ChemicalFormInstance.Get(subJson.chemical, (PhysicalType)subJson.phyType),
                                percent = subJson.amount,
                                layer = subJson.layer,
                                cover = subJson.cover
                            };

                            substances.substances[i++] = sub;
                        }
                    }
                    else
                    {
                        substances = new DrugSubstances();
                        substances.substances = new DrugSubstance[0];
                    }
                }

                return substances;
            }
        }
    }

    /// <summary>
    /// Shape of substancesJson as LitJson reads it: subsType is cast to SubstancesType, and each
    /// subs entry becomes one DrugSubstance in order.
    /// </summary>
    class SubstancesJson
    {
        public int subsType;
        public SubstanceJson[] subs;
    }

    class SubstanceJson
    {
        public string chemical = string.Empty;
        public int phyType;
        public double amount;
        public int layer;
        public double cover;
    }
}
