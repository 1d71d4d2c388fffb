// Stand-in for the DevExpress form base class: a plain Form.
namespace DevExpress.XtraEditors
{
    public class XtraForm : System.Windows.Forms.Form { }
}
