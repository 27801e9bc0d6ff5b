/*
 * Declares an empty Session class with no fields or members.
 */
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient;
namespace PririNia.CS
{
    public class Session
    {
    }
}
