namespace GarreLor
{
}
