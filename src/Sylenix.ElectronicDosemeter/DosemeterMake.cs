/*
 * Lists the dosemeter manufacturers that a connection can name as its Make.
 */
namespace Sylenix.ElectronicDosemeter
{
    public enum DosemeterMake
    {
        BrimerelFisher,
        Mirion,
        Polimaster,
        TracerCo,
        Canberra,
        DMC,
        Docrates,
        Sun
    }
}
