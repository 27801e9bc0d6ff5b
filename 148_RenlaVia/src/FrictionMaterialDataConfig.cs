namespace RenlaVia
{
}
