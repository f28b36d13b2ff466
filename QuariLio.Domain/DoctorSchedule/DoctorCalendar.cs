/*
 * Holds the concrete working days a builder produced; instances come from Create, and the array
 * can't be replaced afterwards.
 */
namespace QuariLio.Domain.DoctorSchedule
{
    public class DoctorCalendar
    {
        public DateEntry[] WorkingDays { get; private set; }

        DoctorCalendar(DateEntry[] workingDays)
        {
            WorkingDays = workingDays;
        }

        public static DoctorCalendar Create(DateEntry[] workingDays)
        {
            return new DoctorCalendar(workingDays);
        }
    }
}
