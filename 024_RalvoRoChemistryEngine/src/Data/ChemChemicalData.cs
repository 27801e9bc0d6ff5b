/*
 * Wraps a ChemChemicalRecord and exposes its integer codes as ShapeType and LevelValue enums. It
 * also turns its JSON text into element, ion and ionization-curve objects on first read. Element
 * and ion entries are looked up through the shared ChemDataInstance tables, so those tables must
 * be able to load when the properties are first read. Each parsed result is cached in a private
 * field and reused on later reads.
 */
using System;
using LitJson;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemChemicalData
    {
        ChemElementData[] elementArr;
        ChemIonData[] ions;
        FitCurve ionizationKa;

        public ChemChemicalRecord Record { get; private set; }

        public ChemChemicalData(ChemChemicalRecord record)
        {
            Record = record;
        }

        /// <summary>
        /// The stored integers are cast directly, so a number with no matching enum member passes
        /// through as an unnamed enum value.
        /// </summary>
        public ShapeType FreezeShape { get { return (ShapeType)Record.freezeShape; } }
        public LevelValue Oxidizability { get { return (LevelValue)Record.oxidizability; } }
        public LevelValue Reducibility { get { return (LevelValue)Record.reducibility; } }
        public LevelValue Poisonousness { get { return (LevelValue)Record.poisonousness; } }
        public LevelValue Causticity { get { return (LevelValue)Record.causticity; } }
        public LevelValue ThemoStability { get { return (LevelValue)Record.themoStability; } }
        public LevelValue Dewaterability { get { return (LevelValue)Record.dewaterability; } }
        public LevelValue Bleachability { get { return (LevelValue)Record.bleachability; } }
        public LevelValue BurnAssist { get { return (LevelValue)Record.burnAssist; } }

        public ChemElementData[] Elements
        {
            get
            {
                if (elementArr == null)
                {
                    JsonData elementStr = JsonMapper.ToObject(Record.elementsJson);
                    // A JSON value that is not an array, such as an object or a scalar, also
                    // yields an empty element array rather than an error.
                    if (elementStr == null
                        || !elementStr.IsArray)
                    {
                        elementArr = new ChemElementData[0];
                    }
                    else
                    {
                        elementArr = new ChemElementData[elementStr.Count];
                        int i = 0;
                        foreach (JsonData str in elementStr)
                        {
                            // Each array entry is cast to a string and used as a key into the
                            // element table; the resulting array keeps the JSON order.
                            elementArr[i++] = ChemDataInstance.Instance.ElementInstance.Get((string)str);
                        }
                    }
                }

                return elementArr;
            }
        }

        public ChemIonData[] Ions
        {
            get
            {
                if (ions == null)
                {
                    if (string.IsNullOrEmpty(Record.ionsJson))
                    {
                        ions = new ChemIonData[0];
                    }
                    else
                    {
                        // Remove array brackets
                        string ionsJson = Record.ionsJson.Substring(1, Record.ionsJson.Length - 2);

                        // Empty entries are dropped, so "[]" gives no ions.
                        string[] ionFormulas = ionsJson.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // Once the brackets are stripped, "[A,B]" becomes "A,B" and splits into
                        // two keys. Entries are not trimmed or unquoted, so the text between
                        // commas must match an ion key exactly.
                        if (ionFormulas == null
                            || ionFormulas.Length < 1)
                        {
                            ions = new ChemIonData[0];
                        }
                        else
                        {
                            ions = new ChemIonData[ionFormulas.Length];
                            for (int i = 0; i < ionFormulas.Length; i++)
                            {
                                ions[i] = ChemDataInstance.Instance.IonInstance.Get(ionFormulas[i]);
                            }
                        }
                    }
                }

                return ions;
            }
        }

        public FitCurve IonizationKa
        {
            get
            {
                // With no curve JSON the field stays null and the check repeats on each read;
                // GetIonizationKa turns that null into 0.
                if (ionizationKa == null
                    && !string.IsNullOrEmpty(Record.ionizationKaJson))
                {
                    var frames = JsonMapper.ToObject<DDKeyFrame[]>(Record.ionizationKaJson);
                    ionizationKa = new FitCurve(frames);
                }

                return ionizationKa;
            }
        }

        /// <summary>
        /// Samples the cached curve at the given temperature through FitCurve.GetValueAt; a
        /// chemical with no curve data gives 0 at every temperature.
        /// </summary>
        public double GetIonizationKa(double temperature)
        {
            if (IonizationKa == null)
            {
                return 0;
            }

            return IonizationKa.GetValueAt(temperature);
        }
    }
}
