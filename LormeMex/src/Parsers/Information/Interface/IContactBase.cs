using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
    /// <summary>
    /// 联系人操作基类
    /// </summary>
    public interface IContactBase
    {

        /// <summary>
        /// 查询联系人
        /// </summary>
        /// <returns>返回联系人对象集合(ContactEntity)</returns>
        List<ContactEntity> QueryContacts();
    }
}
