/*
 * Serves chart items for one employee, caching them by chart type in the inherited items_
 * dictionary and creating new items through ChartItemFacade with the current user's id.
 */
using TELBELIA.Persistence.Facade.Personal;
using System.Data;

namespace NEW_EMP
{
    public class PersonalChartItemService : ChartItemService, IChartItemService
    {
        public bool ReadOnly { get { return false; } }
        public IDbConnection Connection { get { return CMN.Adapt.Open; } }

        public string EmployeeName { get { return emp_.FullName; } }
        /// <summary>
        /// Unlike EmployeeName, this yields null when no employee is set.
        /// </summary>
        public string SSN { get { return emp_?.SSN; } }

        protected Employee emp_ = null;
        public PersonalChartItemService(Employee emp) : base()
        {
            emp_ = emp;
        }
        public void ResetChart()
        {
            // The cache is cleared even when no employee is set, leaving it empty; items are keyed
            // by TypeId, so a later item of the same type replaces an earlier one.
            items_.Clear();
            if (emp_ != null)
            {
                var items = TELBELIA.Persistence.Facade.Personal.ChartItemFacade.GetForEmployee((int)emp_.Id, CMN.Adapt.Open);
                foreach (var item in items)
                {
                    items_[item.TypeId] = item;
                }
            }
        }
        public TELBELIA.DomainModel.Personal.ChartItem Create(int chartTypeId)
        {
            return TELBELIA.Persistence.Facade.Personal.ChartItemFacade.Create(chartTypeId, emp_.Id, TELBELIA.Persistence.Facade.Common.CommonUserService.Current.UserId, CMN.Adapt.Open);
        }

        /// <summary>
        /// These explicit interface members forward to the base class's GetGroupId and Get.
        /// </summary>
        TELBELIA.Persistence.Facade.Personal.ChartItemService.GetGroupDelegate IChartItemService.GetGroupId { get => base.GetGroupId; set => base.GetGroupId = value; }
        TELBELIA.DomainModel.Personal.ChartItem IChartItemService.Get(int chartTypeId) => base.Get(chartTypeId);
    }
}
