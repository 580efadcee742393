/*
 * Int article-type code with its name. BankTransDetailModel stores the code as a byte.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ArticleTypeModel
    {
        public int ArticleTypeCode { get; set; }
        public string ArticleTypeName { get; set; }
    }
}
