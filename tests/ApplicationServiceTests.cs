/*
 * Checks that the service started by TestDb.Init reports its user and database and has its
 * employees loaded. It also checks that TransactorWC.Run commits what its delegate saves and rolls
 * it back when the delegate throws, reporting the exception's message.
 */
using System;
using DBMapper;
using DBMapper.Service;
using NEW_EMP;
using TELBELIA.DomainModel.Personal;
using TELBELIA.Persistence.Facade.Personal;
using Xunit;

public class ApplicationServiceTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so TestDb.Init runs before every test in this
    /// class.
    /// </summary>
    public ApplicationServiceTests() { TestDb.Init(); }

    [Fact]
    public void StartOpensTheDatabaseAndLoadsEmployees()
    {
        Assert.Equal("Administrator", TestDb.Service.CurrentUserName);
        Assert.Equal("personal", TestDb.Service.Database);
        Assert.Equal("Smith, Ann B", Employee.Get(1).FullName);
        Assert.Equal(System.Data.ConnectionState.Open, TELBELIA.Environment.ConnectToCloud.State);
    }

    [Fact]
    public void RoleInfoListsVisits()
    {
        EmployeeRoleFacade.Reset();
        Assert.Equal("Visits: SFCG, PSS", new EmployeeRoleInfo(Employee.Get(1)).Text);
        Assert.Equal("", new EmployeeRoleInfo(Employee.Get(3)).Text);
    }

    [Fact]
    public void RoleIsSavedInATransactionAndRolledBackOnError()
    {
        var role = new EmployeeRole { EmployeeId = 2, PCSSV = true };
        string error;
        Assert.True(TransactorWC.Run(TestDb.Conn, (c, t) => BaseFacadeWC<EmployeeRole>.Instance.Save(c, t, role), out error), error);
        role.PCSAdmin = true;
        // Saving the same role object a second time must update its row: the query below finds
        // exactly one PCSSV row for employee 2.
        Assert.True(TransactorWC.Run(TestDb.Conn, (c, t) => BaseFacadeWC<EmployeeRole>.Instance.Save(c, t, role), out error), error);
        EmployeeRoleFacade.Reset();
        Assert.Equal("Visits: RN, Administrative", new EmployeeRoleInfo(Employee.Get(2)).Text);

        role.SFCGAid = true;
        // The save happens before the throw, so Run must return false, put the message "stop" into
        // error and undo the save. That is why SFCGAid reads back as false after the reset.
        Assert.False(TransactorWC.Run(TestDb.Conn, (c, t) => { BaseFacadeWC<EmployeeRole>.Instance.Save(c, t, role); throw new InvalidOperationException("stop"); }, out error));
        Assert.Equal("stop", error);
        EmployeeRoleFacade.Reset();
        Assert.False(EmployeeRoleFacade.Get(2, TestDb.Conn).SFCGAid);
        var found = BaseFacadeWC<EmployeeRole>.Instance.List(TestDb.Conn, BaseFacadeWC<EmployeeRole>.Instance.Query.Where(x => x.EmployeeId == role.EmployeeId && x.PCSSV));
        Assert.Single(found);
    }
}
