using UnityEngine;

namespace VoxelTerrainCore.Ceto
{
    /**
     * A spectrum interface. Provides the ability to calculate the energy given a
     * wave vector. Used to push a custom non physical spectrum into the gpu fft simulation.
     */
    public interface ISpectrum
    {
        /**
         * Calculate the wave energy given a waves vector, can assume a phase of 0.
         * @param kx The x component of the wave vector squared.
         * @param ky The y component of the wave vector squared.
         * @return Returns a float of the energy of the wave.
         */
        float Spectrum(float kx, float ky);
    }
}
