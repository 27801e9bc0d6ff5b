namespace RallaTor.Scripts.Data
{
    /// <summary>A place the app serves: the user-centre organizations its accounts and its password resets belong to.</summary>
    public class Location
    {
        public Organization OrganizationConfig;
        public Organization ResetPasswordOrganization;
    }

    /// <summary>A user-centre organization.</summary>
    public class Organization
    {
        public string org_name;
    }
}
