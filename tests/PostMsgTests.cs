using com.caldeto.msggate.common.protobuf;
using PostMsg_Net;
using SmsGateway;
using Xunit;

namespace Tests
{
    // 007 PostMsg, called as 011 SmSSend calls it, against the gateway stand-in on 127.0.0.1.
    public class PostMsgTests
    {
        static int Send(int port, string password, string mobile, string content)
        {
            PostMsg post = new PostMsg();
            post.SetUser("school", password);
            post.SetMOAddress("127.0.0.1", port);
            post.SetGateWay("127.0.0.1", port);
            // The int returned is the test's result: 0 when the message was accepted, otherwise a
            // Result code such as the refused-login one.
            return post.Post(post.GetAccount(), mobile, content, string.Empty);
        }

        [Fact]
        public void SendArrivesWithMobileAndText()
        {
            using (GatewayStandIn gateway = new GatewayStandIn(15000, "school", "secret"))
            {
                gateway.Start();
                Assert.Equal(0, Send(15000, "secret", "13800000000", "您的验证码是：1234。"));
                MsgItem item = Assert.Single(gateway.Messages);
                Assert.Equal("13800000000", item.Phone);
                Assert.Equal("您的验证码是：1234。", item.Content.Content);
            }
        }

        [Fact]
        public void RefusedLoginIsTheResult()
        {
            using (GatewayStandIn gateway = new GatewayStandIn(15001, "school", "secret"))
            {
                gateway.Start();
                // A wrong password comes back as the refusal code cast to int, and the empty
                // message list shows nothing was sent after the refused login.
                Assert.Equal((int)Result.ACCOUNT_NOT_EXIST_OR_WRONG_PIN, Send(15001, "wrong", "13800000000", "1234"));
                Assert.Empty(gateway.Messages);
            }
        }
    }
}
