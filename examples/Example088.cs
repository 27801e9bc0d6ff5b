using System;
using System.IO;
using System.Threading;
using Autofac;
using PriviZo.Network.Login;
using RallaTor.Register.ViewModel;
using RallaTor.ResetPwd;
using RallaTor.Scripts.Config;
using RallaTor.Scripts.Data;
using RallaTor.Scripts.Location;
using UnityEngine;

namespace Examples
{
    // 088's password resets against the user centre that 002's Network.json points at (mono out/LocalServer.exe 8002 DATA &),
    // for the organization ORG (the current location's):
    //   mono out/Examples.exe 088 sms MOBILE NEWPASSWORD [ORG]   sends a text-message code (SmsResetPassword.OnSendSms); when
    //       the server asks for a picture code, the picture is saved as identify_code.png and the code read from standard
    //       input, then the send repeated; then the text-message code (the stand-in's phone: DATA/uc/smses.json) is read
    //       from standard input and the password reset (ResetPassword)
    //   mono out/Examples.exe 088 email ADDRESS USERID [LANGUAGE] [ORG]   sends a reset mail (EmailResetPwd.SendEmail)
    public static class Example088
    {
        public static int Run(string[] args)
        {
            DependencyInjection.Init();
            if (args.Length >= 3 && args[0] == "sms")
            {
                SetOrganization(args.Length > 3 ? args[3] : "ORG");
                var vm = new PictureShowingReset();
                bool? sent = null;
                vm.onSendSmsSuccess += () => sent = true;
                vm.onSendSmsFailed += e => { Console.WriteLine("send failed: " + e.code + " " + e.message); sent = false; };
                vm.OnSendSms(args[1], "86");
                while (true)
                {
                    Wait(() => sent != null || vm.PictureShown);
                    if (sent == true) break;
                    if (!vm.PictureShown) return 1;
                    vm.PictureShown = false;
                    sent = null;
                    Console.Write("picture code? ");
                    vm.OnSendSms(args[1], "86", Console.ReadLine());
                }
                Console.Write("code sent to " + args[1] + "; text-message code? ");
                string code = Console.ReadLine();
                string answer = null;
                vm.ResetPassword(args[1], code, args[2], (r, a) => answer = "password reset: " + r.Response.DataAsText,
                    (r, a) => answer = "reset failed: " + (r.Response == null ? r.State.ToString() : r.Response.DataAsText));
                Wait(() => answer != null);
                Console.WriteLine(answer ?? "no answer");
                return answer != null && answer.StartsWith("password reset", StringComparison.Ordinal) ? 0 : 1;
            }
            if (args.Length >= 3 && args[0] == "email")
            {
                if (args.Length > 3) DependencyInjection.Container.Resolve<LanguageManager>().SetLanguageCode(args[3]);
                SetOrganization(args.Length > 4 ? args[4] : "ORG");
                string result = null;
                var reset = new EmailResetPwd();
                reset.onSuccess += () => result = "reset mail sent to " + args[1];
                reset.onFailed += e => result = "failed: " + e.code + " " + e.message;
                reset.SendEmail(new EmailResetPwd.EmailResetPwdReqData { email = args[1], user_id = args[2], reset_uri = "https://account.example/reset" });
                Wait(() => result != null);
                Console.WriteLine(result ?? "no answer");
                return result != null && result.StartsWith("reset mail", StringComparison.Ordinal) ? 0 : 1;
            }
            Console.Error.WriteLine("usage: 088 sms MOBILE NEWPASSWORD [ORG] | 088 email ADDRESS USERID [LANGUAGE] [ORG]");
            return 2;
        }

        // The view's part: shows the picture code that the view-model fetched
        private class PictureShowingReset : SmsResetPassword
        {
            public volatile bool PictureShown;

            public override void OnIdentifyCodeGetSuccess(Texture2D tex2D, PriviZo.Network.Login.Data.SessionIDData sessionIDData)
            {
                base.OnIdentifyCodeGetSuccess(tex2D, sessionIDData);
                File.WriteAllBytes("identify_code.png", tex2D.EncodeToPNG());
                Console.WriteLine("picture code " + tex2D.width + "x" + tex2D.height + " saved as identify_code.png");
                PictureShown = true;
            }
        }

        static void SetOrganization(string org)
        {
            DependencyInjection.Container.Resolve<LocationManager>().CurrLocation = new Location
            {
                OrganizationConfig = new Organization { org_name = org },
                ResetPasswordOrganization = new Organization { org_name = org },
            };
        }

        static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }
    }
}
