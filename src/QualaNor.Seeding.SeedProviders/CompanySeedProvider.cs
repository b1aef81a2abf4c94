/*
 * Supplies a thousand company records: a static table of names and URLs is built once, and the
 * Faker rules copy the entry at each item's index, number codes from 5000 upward and fill contact
 * details with random Bogus values.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders
{
	public class CompanySeedProvider : DbEntitySeedProvider<Company>
	{
		private static readonly Company[] COMPANY_DATA = GenerateCompanies();
		
		public override int GenerateCount => COMPANY_DATA.Length;

		protected override Faker<Company> CreateFaker()
			=> base.CreateFaker()
				.RuleFor(c => c.Name, (f, _) => COMPANY_DATA[f.IndexFaker].Name)
				.RuleFor(c => c.Code, (f, _) => (5000 + f.IndexFaker).ToString())
				.RuleFor(c => c.ContactName, (f) => f.Name.FullName())
				.RuleFor(c => c.EmailAddress, (f, c) => f.Internet.Email(c.ContactName))
				.RuleFor(c => c.Telephone, (f) => f.Phone.PhoneNumber())
				.RuleFor(c => c.Url, (f, _) => COMPANY_DATA[f.IndexFaker].Url);

		private static Company[] GenerateCompanies()
		{
			string[] prefixes = ["Global", "Advanced", "Integrated", "NextGen", "Prime",
				"Quantum", "North American", "European", "Asia Pacific", "Transnational",
				"United", "Dynamic", "Precision", "Pioneer", "Summit", "Vertex"];

			string[] industries = ["Medical", "Healthcare", "Biotech", "Pharmaceutical", "Nuclear",
				"Atomic", "Reactor", "Radiation", "Energy", "Renewable Energy", "Power", "Solar", "Wind", "Hydrogen"];

			string[] suffixes = ["Corp", "Ltd", "Group", "Systems", "Solutions", "Corporation",
				"Technologies", "Industries", "International", "Holdings", "Enterprises", "Partners"];

			string[] specialCompanies = ["Initech", "Medix", "Nukex", "Energo", "Biotron",
				"Solara", "Windix", "Atomix", "Helion", "Lumex"];
			
			List<Company> companies = [];
			int counter = 0;

			foreach (var name in specialCompanies)
			{
				companies.Add(new()
				{
					Name = name,
					Url = GenerateUrl(name)
				});
				counter++;
			}
			
			while (companies.Count < 1000)
			{
				// The counter continues from 10 after the special names; the prefix cycles every
				// step, the industry every 16 steps and the suffix every 224. Counter 10 gives
				// "United Medical", 11 "Dynamic Medical Corp" and 12 "Medical Corp"; names can
				// repeat, as counter 15 also gives "Medical Corp".
				string prefix = prefixes[counter % prefixes.Length];
				string industry = industries[(counter / prefixes.Length) % industries.Length];
				string suffix = suffixes[(counter / (prefixes.Length * industries.Length)) % suffixes.Length];

				string name;
				if (counter % 3 == 0)
				{
					name = $"{industry} {suffix}";
				}
				else if (counter % 3 == 1)
				{
					name = $"{prefix} {industry}";
				}
				else
				{
					name = $"{prefix} {industry} {suffix}";
				}

				companies.Add(new()
				{
					Name = name,
					Url = GenerateUrl(name)
				});
				
				counter++;
			}
			
			return [.. companies];
		}
		
		private static string GenerateUrl(string name)
		{
			// Lowercases and strips spaces, commas and dots, so "North American Medical" becomes
			// northamericanmedical.
			string subdomain = name.ToLower().Replace(" ", "").Replace(",", "").Replace(".", "");
			return $"https://www.{subdomain}.example.com";
		}
	}
}
