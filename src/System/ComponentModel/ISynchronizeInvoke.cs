/*
 * Declares an empty class named ISynchronizeInvoke in the System.ComponentModel namespace.
 */
using System.Runtime.DesignerServices;

namespace System.ComponentModel {
    class ISynchronizeInvoke {
    }
}
