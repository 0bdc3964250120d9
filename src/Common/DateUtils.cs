/*
 * Extension telling whether a DateTime has any time-of-day part; exact midnight counts as none.
 */
namespace Belveza.Ftp4Elo.Configuration
{
	public static class DateUtils
	{
		public static bool HasTime(this System.DateTime dat)
		{
			bool bHasTime = false;

			if (dat.TimeOfDay.TotalMilliseconds > 0)
				bHasTime = true;

			return bHasTime;
		}
	}

}
