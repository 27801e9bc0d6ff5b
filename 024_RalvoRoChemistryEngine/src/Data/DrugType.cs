/*
 * Defines the unit of a requested drug amount and a table of integer drug tags. The unit decides
 * how ArtifactFactory turns an amount into moles: grams are split by mass share, while millilitres
 * are converted through the mixture density or, for concentration-based solutions, read as a
 * volume. The tags are public constants numbered 1 to 157 without gaps or repeats.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// The values start at 1, so default(ArtifactUnitType) is 0 and matches neither member. Such a
    /// value gives zero moles in the mass-fraction path and null in the concentration path.
    /// </summary>
    public enum ArtifactUnitType
    {
        /// <summary>
        /// The amount is a mass in grams, spread over the substances by normalized percent.
        /// </summary>
        g = 1,
        /// <summary>
        /// The amount is a volume in millilitres; this is the only unit the concentration path
        /// accepts, and there it is divided by 1000 to get litres.
        /// </summary>
        ml = 2
    }

    /// <summary>
    /// These are const ints, so each caller has the numbers compiled in and must be rebuilt if a
    /// value changes. No tag is 0, and each value is one more than the one above it.
    /// </summary>
    public static class ChemicalDrugTag
    {
        public const int HCl_DenseSolution = 1;
        public const int CaCO3 = 2;
        public const int CaOH2_Solution = 3;
        public const int HCl_SparseSolution = 4;
        public const int Air = 5;
        public const int MnO2 = 6;
        public const int NaCl_SaturatedSolution = 7;
        public const int H2SO4_DenseSolution = 8;
        public const int NaOH_DenseSolution = 9;
        public const int Fe_Wire = 10;
        public const int O2 = 11;
        public const int Wood = 12;
        public const int Sulfur = 13;
        public const int Mg_Strip = 14;
        public const int H2SO4_SparseSolution = 15;
        public const int Zn_Slice = 16;
        public const int Fe_Slice = 17;
        public const int Cu_Slice = 18;
        public const int CuO = 19;
        public const int C_Powder = 20;
        public const int KMnO4 = 21;
        public const int NH4Cl = 22;
        public const int CaOH2 = 23;
        public const int H2O2_SparseSolution = 24;
        public const int Fe2O3 = 25;
        public const int CO2 = 26;
        public const int Litmus_Solution = 27;
        public const int Phenolphthalein_Solution = 28;
        public const int Water = 29;
        public const int Human_Exhalation = 30;
        public const int CuSO4_5H2O = 31;
        public const int Na2CO3_Powder = 32;
        public const int Candle = 33;
        public const int CuSO4_Solution = 34;
        public const int NaOH_Solution = 35;
        public const int Na2O = 36;
        public const int Na = 37;
        public const int BaCl_Solution = 38;
        public const int Cl2 = 39;
        public const int Cu_Wire = 40;
        public const int P = 41;
        public const int K = 42;
        public const int Al2SO4_Solution = 43;
        public const int Al_Wire = 44;
        public const int AgNO3_Solution = 45;
        public const int Na2CO3_Solution = 46;
        public const int NaHCO3_Powder = 47;
        public const int H2 = 48;
        public const int CH4 = 49;
        public const int FeCl3_Solution = 50;
        public const int K2CO3_Solution = 51;
        public const int BaNO3_2_Solution = 52;
        public const int FeCl2_Solution = 53;
        public const int KSCN_Solution = 54;
        public const int HNO3_Solution = 55;
        public const int Running_Water = 56;
        public const int I2 = 57;
        public const int Petrol = 58;
        public const int Fe_Powder = 59;
        public const int NaCl_Powder = 60;
        public const int NaOH_Flake = 61;
        public const int NH4NO3_Graininess = 62;
        public const int Na2SO4_Solution = 63;
        public const int StarchIodide_Paper = 64;
        public const int PH_Paper = 65;
        public const int CaOH2_20Solution = 66;
        public const int EthylAlcohol = 67;
        public const int WhiteVinegar = 68;
        public const int Cider = 69;
        public const int FeCl3_Solution_molL = 70;
        public const int H2SO4_Solution_molL = 71;
        public const int H2SO4_Solution_4molL = 72;
        public const int Zn_Particles = 73;
        public const int RedLitmus_Paper = 74;
        public const int RustyNail = 75;
        public const int C12H22O11_Powder = 76;
        public const int Quicklime_Powder = 77;
        public const int Ethanol = 78;
        public const int CrudeSalt = 79;
        public const int Litmus_Flower = 80;
        public const int KNO3_Graininess = 81;
        public const int PureAir = 82;
        public const int C_Strip = 83;
        public const int RedInk = 84;
        public const int VegetableOil = 85;
        public const int Detergent = 86;
        public const int C_Block = 87;
        public const int WhitePaper = 88;
        public const int ClothBlock = 89;
        public const int FeOH3_Colloid = 90;
        public const int CH3COOH_Solution_molL = 91;
        public const int HCl_Solution_molL = 92;
        public const int CH3COOH_Solution_01molL = 93;
        public const int H3BO3_Solution_01molL = 94;
        public const int Na2CO3_Solution_01molL = 95;
        public const int CO_Gas = 96;
        public const int Fe2O3_Powder = 97;
        public const int CuSO4_Powder = 98;
        public const int KMnO4_Solution = 99;
        public const int C20H20ClN3_Solution = 100;
        public const int SO2_Gas = 101;
        public const int NO_Gas = 102;
        public const int NO2_Gas = 103;
        public const int KClO_Powder = 104;
        public const int Al_Powder = 105;
        public const int Hg_Liquid = 106;
        public const int CalciumCarbide = 107;
        public const int CaO_Graininess = 108;
        public const int NaOH_Powder = 109;
        public const int CH3COONa_Powder = 110;
        public const int ParaffinOil_Liquid = 111;
        public const int Br2_CCl4_Solution = 112;
        public const int Br2_H2O_Solution = 113;
        public const int CuCl2_Solution = 114;
        public const int ZnSO4_Solution = 115;
        public const int KMnO4_DenseSolution = 116;
        public const int Br2_H2O_DenseSolution = 117;
        public const int C_Stick = 118;
        public const int PorcelainScraps = 119;
        public const int Al_Slice = 120;
        public const int Marble = 121;
        public const int NH4NO3_Powder = 122;
        public const int Kerosene = 123;
        public const int Orange_Juice = 124;
        public const int Tomato_Juice = 125;
        public const int Milk = 126;
        public const int Saliva = 127;
        public const int Soapy_Water = 128;
        public const int CleanserEssence = 129;
        public const int VegetationAsh_Water = 130;
        public const int Soda = 131;
        public const int Sugar_Water = 132;
        public const int NaCl_Solution = 133;
        public const int AgNO3_Solution_P2 = 134;
        public const int AgNO3_Solution_01molL = 135;
        public const int NaOH_Solution_P10 = 136;
        public const int NaOH_Solution_P5 = 137;
        public const int NaOH_Solution_01molL = 138;
        public const int NaOH_Solution_055molL = 139;
        public const int NaOH_Solution_6molL = 140;
        public const int NaOH_Solution_2molL = 141;
        public const int CaH4O8P2_Powder = 142;
        public const int Soil_Powder = 143;
        public const int Flour_Powder = 144;
        public const int Ca5FPO43_Powder = 145;
        public const int KNO3_Powder = 146;
        public const int P4_Powder = 147;
        public const int NaCl_Solution_P3 = 148;
        public const int NaCl_Solution_P6 = 149;
        public const int NaCl_Solution_01molL = 150;
        public const int H2SO4_Solution_01molL = 151;
        public const int H2SO4_Solution_2molL = 152;
        public const int Shampoo_Solution = 153; // 洗发香波
        public const int HairConditioner_Solution = 154; // 护发素
        public const int BrassicaOleracea_Solution = 155; // 甘蓝 
        public const int RosaRugosaThunb_Solution = 156; // 玫瑰  
        public const int DaucusCarota_Solution = 157; // 萝卜
    }
}
