/*
 * Pairs a user with a yearly dose limit, a dose margin and a blocking flag.
 */
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Responses;

namespace BraviTra.Core.Net.Filters;

public class UserIndexRowViewModel
{
	public User? User { get; set; }
	public DoseLimit? YearDoseLimit { get; set; }
	public DoseMargin? DoseMargin { get; set; }
	public bool IsBlocking { get; set; }
}
