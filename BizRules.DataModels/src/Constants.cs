/*
 * Message text for the Obsolete attributes on the data model constructors.
 */
using System;

namespace BizRules.DataModels {
    static class Constants {
        public const String UseFactoryOrRepository = "Consider using the current factory or repository provider to create new items, rather than the constructor";
    }
}
