/* Stand-in for MSPDLL.dll, the native driver of the USB box that USB.cs calls; the real one
 * can't be had. Only block_write_read is provided: a loopback device that answers with the
 * bytes it was sent. Built by the test project into MSPDLL.dll beside the tests. */
#include <string.h>

int block_write_read(unsigned int *sync_flag, unsigned int *config_mode, const unsigned char *data,
                     unsigned int data_len, unsigned char *rec_buf, unsigned int *rec_count)
{
    (void)sync_flag;
    (void)config_mode;
    memcpy(rec_buf, data, data_len);
    *rec_count = data_len;
    return 0;
}
