using UnityEngine;
using UnityEngine.Rendering;


using VoxelTerrainCore.Ceto.Spectrum;
using VoxelTerrainCore.Ceto.Common.Collections.ObjectModel;

namespace VoxelTerrainCore.Ceto
{
    /**
     * The type of spectrum to use.
     */
    public enum SPECTRUM_TYPE
    {
        /// <summary>
        /// UNIFIED is 0 and is the default; later members take 1 to 3 by position.
        /// </summary>
        UNIFIED = 0,            /**< Unified spectrum. */
        PHILLIPS,               /**< Phillips spectrum. */
        UNIFIED_PHILLIPS,       /**< Unified Phillips spectrum. Blends between the unified and phillips spectrum. */
        CUSTOM                  /**< Custom spectrum. */
    }

    /**
     * The distribution used for the spectrum.
     */
    public enum SPECTRUM_DISTRIBUTION
    {
        /// <summary>
        /// LINEAR is 0, so an uninitialised distribution is linear.
        /// </summary>
        LINEAR = 0,              /**< Linear distribution. */
        GAUSSIAN                 /**< Gaussian distribution. */
    }

    /**
     * The size of the fourier grid and where it is calculated.
     */
    public enum FOURIER_SIZE
    {
        /// <summary>
        /// Grid size never decreases as the value rises, but only the three smallest sizes have CPU
        /// variants. The 512x512 grid holds 262,144 cells, which is 256 times the 1,024 of 32x32.
        /// </summary>
        LOW_32_CPU = 0,          /**< 32x32 grid calculated on the cpu. */
        LOW_32_GPU,              /**< 32x32 grid calculated on the gpu. */
        MEDIUM_64_CPU,           /**< 64x64 grid calculated on the cpu. */
        MEDIUM_64_GPU,           /**< 64x64 grid calculated on the gpu. */
        HIGH_128_CPU,            /**< 128x128 grid calculated on the cpu. */
        HIGH_128_GPU,            /**< 128x128 grid calculated on the gpu. */
        ULTRA_256_GPU,           /**< 256x256 grid calculated on the gpu. */
        EXTREME_512_GPU,         /**< 512x512 grid calculated on the gpu. */
    }

    /* namespace VoxelTerrainCore.Ceto */
}
