/*
 * Defines five built-in roles, each with a constant Guid id and IsFixed set to true, and exposes
 * them through a single shared instance. The private constructor creates every Role object once,
 * so each property on Instance always returns the same object. AllFixedRoles gathers those same
 * objects into a new array on each read.
 */
using QualaNor.Core.DbModels;


namespace QualaNor.Core.Authentication
{
    public class FixedRoleProvider
    {
        /// <summary>
        /// The constructor parses these strings with the Guid string constructor. Parsing ignores
        /// case, so the upper-case and lower-case constants both work.
        /// </summary>
        public const string AdminRoleId = "68430f1e-c734-48f3-a312-9d88176dc564";
        public const string TechnicianRoleId = "0ac5e5a3-991a-44de-bc12-911f5a6622d2";
        public const string IssueReturnOnlyId = "bb045599-80c8-407e-9eeb-dff019f8961a";
        public const string BraviTraClientId = "267B2920-10BF-4ECB-8161-7A3599BCEEF4";
        public const string NoAccessId = "F8480B0B-CA29-4C2F-9FD1-A5F7BADB38DA";
        
        private FixedRoleProvider()
        {
            AdminRole = new()
            {
                ID = new(AdminRoleId),
                Name = "Admin",
                Description = "A user with this role will be able to access all of the system's features.",
                IsFixed = true
            };

            Technician = new()
            {
                ID = new(TechnicianRoleId),
                Name = "Technician",
                Description = "A user with this role will be able to access all of the system's day-to-day features, but will not be able to configure the system.",
                IsFixed = true
            };

            IssueReturnOnly = new()
            {
                ID = new(IssueReturnOnlyId),
                Name = "Issue/Return Only",
                Description = "A user with this role will be able to issue/return only.",
                IsFixed = true
            };

            BraviTraClientRole = new()
            {
                ID = new(BraviTraClientId),
                Name = "BraviTra Client",
                Description = "A user with this role will be able to use all of the features required for the BraviTra app to operate correctly.",
                IsFixed = true
            };

            NoAccessRole = new()
            {
                ID = new(NoAccessId),
                Name = "No Web Access",
                Description = "A user with this role will not be able to log in or use the system.",
                IsFixed = true
            };
        }

        /// <summary>
        /// Created once during type initialization. Because the constructor is private, this is the
        /// only instance.
        /// </summary>
        public static FixedRoleProvider Instance { get; } = new();

        public Role AdminRole { get; }

        public Role Technician { get; }

        public Role BraviTraClientRole { get; }

        public Role IssueReturnOnly { get; }

        public Role NoAccessRole { get; }

        /// <summary>
        /// Each call builds a new array, but its elements are the shared Role objects. Changing a
        /// property on one role is therefore seen by every caller.
        /// </summary>
        public Role[] AllFixedRoles => [AdminRole, Technician, BraviTraClientRole, IssueReturnOnly, NoAccessRole];
    }
}
