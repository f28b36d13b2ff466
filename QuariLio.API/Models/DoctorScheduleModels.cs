/*
 * Request and response shapes for a doctor's weekly schedule entry, whose times travel as
 * hour:minute strings in Prague local time. The base class parses them to TimeSpan values and
 * converts them to UTC when building the use-case model, and converts back to Prague text when
 * reading one. The create and update models wrap the converted model in their commands, and the
 * read model adds the entry id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuariLio.Common.DateTimeUtils;
using static QuariLio.Domain.Operation;
using QuariLio.UseCase.DoctorSchedule;
using QuariLio.UseCase.DoctorSchedule.Model;

namespace QuariLio.API.Models
{
	public abstract class BaseDoctorScheduleModel : IEquatable<BaseDoctorScheduleModel>
	{
		
		[Required]
		public Guid DoctorId { get; set; }
		
		[Required]
		public Guid WorkplaceId { get; set; }
		
		[Required]
		public OperationCategory OperationCategory { get; set; }
		
		[Required]
		public DayOfWeek DayOfWeek { get; set; }
		
		[Required]
		[RegularExpression( @"\d{1,2}:\d{1,2}")]
		public string Start { get; set; }
		
		[Required]
		[RegularExpression( @"\d{1,2}:\d{1,2}")]
		public string End { get; set; }
		
		
		
		
		/// <summary>
		/// Splits on the colon, e.g. "7:30" gives hours 7 and minutes 30. It relies on validation
		/// having run first, since a string without a colon throws when reading the second part.
		/// </summary>
		private TimeSpan ParseTime(string str)
		{
			var hours = int.Parse(str.Split(":")[0]);
			var minutes = int.Parse(str.Split(":")[1]);

			return Time.At(hours, minutes);
		}

		protected virtual DoctorScheduleEntryModel ToUseCase()
		{
			return new DoctorScheduleEntryModel
			{
				DoctorId = DoctorId,
				WorkplaceId = WorkplaceId,
				OperationCategory = OperationCategory,
				DayOfWeek = DayOfWeek,
				Start = ParseTime(Start).FromPragueToUtc(),
				End = ParseTime(End).FromPragueToUtc()
			};
		}

		protected static T FromUseCaseModel<T>(DoctorScheduleEntryModel uc) where T: BaseDoctorScheduleModel, new()
		{
			return new T()
			{
				DoctorId = uc.DoctorId,
				WorkplaceId = uc.WorkplaceId,
				OperationCategory = uc.OperationCategory,
				DayOfWeek = uc.DayOfWeek,
				Start = uc.Start.FromUtcToPrague().ToString(@"hh\:mm"),
				End = uc.End.FromUtcToPrague().ToString(@"hh\:mm"),
			};
		}

		/// <summary>
		/// Compares all six fields, with Start and End compared as strings, so "7:30" and "07:30"
		/// count as different.
		/// </summary>
		public bool Equals(BaseDoctorScheduleModel other)
		{
			if (other == null)
			{
				return false;
			}

			return (((((other.DoctorId.Equals(DoctorId)) &&
				other.WorkplaceId.Equals(WorkplaceId)) &&
				other.OperationCategory.Equals(OperationCategory)) &&
				other.DayOfWeek.Equals(DayOfWeek)) &&
				other.Start.Equals(Start)) &&
				other.End.Equals(End);
		}
	}


	public class CreateScheduleModel : BaseDoctorScheduleModel
	{
		public ICreateScheduleEntryUseCase.CreateScheduleEntryCommand ToCommand()
		{
			return ICreateScheduleEntryUseCase.CreateScheduleEntryCommand.FromDoctorScheduleEntryModel(
				base.ToUseCase()
			);
		}
	}

	public class UpdateScheduleModel : BaseDoctorScheduleModel
	{
		public IUpdateScheduleUseCase.UpdateScheduleEntryCommand ToCommand()
		{
			return IUpdateScheduleUseCase.UpdateScheduleEntryCommand.FromDoctorScheduleEntryModel(
				base.ToUseCase()
			);
		}
	}

	public class DoctorScheduleModel : BaseDoctorScheduleModel, IEquatable<DoctorScheduleModel>
	{
		public Guid Id { get; set; }
		
		/// <summary>
		/// Fills the shared fields through the generic base helper, then copies the id that only
		/// this model carries.
		/// </summary>
		public static DoctorScheduleModel FromUseCaseModel(DoctorScheduleEntryModel uc)
		{
			var model = BaseDoctorScheduleModel.FromUseCaseModel<DoctorScheduleModel>(uc);
			model.Id = uc.Id;
			return model;
		}

		public bool Equals(DoctorScheduleModel other)
		{
			if (other == null)
			{
				return false;
			}

			return (base.Equals(other) && (other.Id.Equals(Id)));
		}

		public override string ToString()
		{
			return $"{GetType()}: {DayOfWeek} {Start}-{End} {OperationCategory}";
		}
	}
}
