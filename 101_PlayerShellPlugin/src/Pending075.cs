using UnityEngine;

// Until 075_HDAvatarEditer builds (another helper brings it in): the types of it 101 names (a component nothing here
// adds; the result list of its module's init message, which never comes here). When 075 lands, delete this file and
// reference 075_HDAvatarEditer.csproj from 101's project.
namespace HDAvatarEditer
{
    public class Character : MonoBehaviour
    {
    }

    public class InitResultInfo
    {
    }
}
