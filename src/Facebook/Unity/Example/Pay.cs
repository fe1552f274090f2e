/*
 * Example menu for Facebook Canvas payments. It shows a text field for the product and a button
 * that calls FB.Canvas.Pay for that product with the "purchaseitem" action and quantity 1. Every
 * other optional argument is left null.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {

        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);
            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // The outcome of the call goes to HandleResult from MenuBase.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
