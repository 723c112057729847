/*
 * Checks OndutyCheckService against the shifts that TestDatabase seeds, along with ShiftInfo's
 * resolved references, its full text form and Clone. Shifts are loaded through
 * DataService.GetShiftObject, so they are the same cached instances that other tests see.
 */
using System;
using System.Collections;
using System.Linq;
using MsmInterface;
using Xunit;
namespace MsmInterface.Tests
{
	[Collection("Msm.db")]
	public class OndutyCheckServiceTests
	{
		/// <summary>
		/// 09:00 lies inside S1 (08:00–16:00), S2 (08:00–20:00) and S3 (09:00–12:00); 21:00 is past
		/// the end of every seeded shift.
		/// </summary>
		private static readonly DateTime Morning = new DateTime(2026, 12, 13, 9, 0, 0);
		private static readonly DateTime Evening = new DateTime(2026, 12, 13, 21, 0, 0);
		private static ShiftInfo Shift(string id)
		{
			return DataService.GetShiftObject(typeof(ShiftInfo), id) as ShiftInfo;
		}

		[Fact]
		public void GetShiftInfos_ByDoctorOrId_ReturnsTheShiftsHoldingExactlyThatId()
		{
			Medic_Base doctor = DataService.GetShiftObject(typeof(Medic_Base), "D001") as Medic_Base;
			// S4 lists D0010, which holds D001 as text, and is left out: ids match whole.
			Assert.Equal(new[] { "S1", "S2", "S3" }, OndutyCheckService.GetShiftInfos(doctor, Morning).Select(s => s.Identity).OrderBy(s => s));
			Assert.Equal(new[] { "S1", "S2", "S3" }, OndutyCheckService.GetShiftInfos("D001", Morning).Select(s => s.Identity).OrderBy(s => s));
			// At 20:00 only S2 remains, so a shift's EndTime counts as still on duty; S1 ended at
			// 16:00 and S3 at 12:00.
			Assert.Equal(new[] { "S2" }, OndutyCheckService.GetShiftInfos("D001", new DateTime(2026, 12, 13, 20, 0, 0)).Select(s => s.Identity));
			Assert.Null(OndutyCheckService.GetShiftInfos(doctor, Evening));
			Assert.Null(OndutyCheckService.GetShiftInfos("D999", Morning));
		}

		[Fact]
		public void IsOnDuty_ByDoctorOrId_OnAndOffShift()
		{
			Medic_Base doctor = DataService.GetShiftObject(typeof(Medic_Base), "D002") as Medic_Base;
			Assert.True(OndutyCheckService.IsOnDuty(doctor, Morning));
			Assert.False(OndutyCheckService.IsOnDuty(doctor, Evening));
			Assert.True(OndutyCheckService.IsOnDuty("D002", Morning));
			Assert.False(OndutyCheckService.IsOnDuty("D002", Evening));
			Assert.False(OndutyCheckService.IsOnDuty("D999", Morning));
		}

		[Fact]
		public void IsOnDutyDoctor_ListsEachDivisionOnce()
		{
			string[] divisions = null;
			// S1 and S3 are both 内科 and S2 is 外科, so the repeated 内科 appears once.
			Assert.True(OndutyCheckService.IsOnDutyDoctor("D001", Morning, ref divisions));
			Assert.Equal(new[] { "内科", "外科" }, divisions.OrderBy(d => d));
			divisions = null;
			Assert.False(OndutyCheckService.IsOnDutyDoctor("D001", Evening, ref divisions));
			Assert.Null(divisions);
		}

		[Fact]
		public void ShiftInfo_ResolvesEmployeesCreatorAndGroups()
		{
			ShiftInfo early = Shift("S1");
			// EmployeeIds "[D001, D002]" resolves to Medic_Base objects in list order. Modifier
			// and Group are null because S1 sets neither ModifierId nor Group.
			Assert.Equal(new[] { "张三", "李四" }, early.Employees.Cast<Medic_Base>().Select(m => m.Medic_Name));
			Assert.Equal("李四", early.Creator.Medic_Name);
			Assert.Null(early.Modifier);
			Assert.Null(early.Group);
			Assert.Equal(new[] { "一病区" }, early.Groups);
			ShiftInfo allDay = Shift("S2");
			Assert.Equal("心内组", allDay.Group.Name);
			// With a Group set, Groups come from G1's Medic_Groups "一病区,二病区" split at the comma;
			// S1 has no Group, so its Groups come from its own MedicGroup.
			Assert.Equal(new[] { "一病区", "二病区" }, allDay.Groups);
			ShiftInfo copy = (ShiftInfo)early.Clone();
			copy.Employees = new ArrayList { early.Creator };
			// Assigning Employees rewrites EmployeeIds as comma-joined ids in brackets; an empty
			// list gives "[]".
			Assert.Equal("[D002]", copy["EmployeeIds"]);
			copy.Employees = new ArrayList();
			Assert.Equal("[]", copy["EmployeeIds"]);
		}

		[Fact]
		public void ShiftInfo_ToStringFull_ShowsGroupOrDivisionAndLeave()
		{
			string early = Shift("S1").ToString("full");
			Assert.StartsWith("班次名称: 早班\n班次所属大科室病区或医疗组: 内科, 一病区\n", early);
			Assert.Contains("\n实际上班时间: " + new DateTime(2026, 12, 13, 8, 5, 0), early);
			// Missing Modifier and auditor print 未知 and 暂未, and an empty remark still keeps its
			// label.
			Assert.EndsWith("\n需要人数: 2\n排定人员: 张三, 李四\n备注信息: \n创建:李四\n修改:未知\n审核:暂未", early);
			string allDay = Shift("S2").ToString("full");
			// A shift with a Group prints the group id in place of division and ward.
			Assert.Contains("班次所属大科室病区或医疗组: G1\n", allDay);
			Assert.Contains("\n需要人数: 1\n", allDay);
			Assert.Contains("\n已经请假\n", Shift("S3").ToString("full"));
		}

		[Fact]
		public void Clone_CopiesValuesWithoutSharingThem()
		{
			ShiftInfo original = Shift("S1");
			ShiftInfo copy = (ShiftInfo)original.Clone();
			Assert.NotSame(original, copy);
			Assert.Equal("S1", copy.Identity);
			Assert.Equal("ShiftInfo", copy.RelatedTable);
			Assert.Equal(original.ToString("full"), copy.ToString("full"));
			// The empty History of the original comes back null in the copy, so values are
			// compared through the full text.
			Assert.Equal("", original.PropertiesTable["History"]);
			Assert.Null(copy.PropertiesTable["History"]);
			// Renaming the copy leaves the original's Name unchanged.
			copy.Name = "晚班";
			Assert.Equal("早班", original.Name);
		}
	}
}
